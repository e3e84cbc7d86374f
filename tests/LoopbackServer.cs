using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Updater.Tests
{
    /// <summary>
    /// A plain HTTP/1.1 file server on 127.0.0.1 for the download tests. It answers origin-form
    /// and proxy (absolute-form) requests by the last path segment, honours "Range: bytes=N-",
    /// and can break off its first response, send slowly or send no length.
    /// </summary>
    sealed class LoopbackServer : IDisposable
    {
        private readonly TcpListener m_oListener = new TcpListener(IPAddress.Loopback, 0);
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly List<string> Requests = new List<string>();
        /// <summary>The first response is closed after this many body bytes; -1 sends it whole.</summary>
        public int BreakFirstResponseAt = -1;
        /// <summary>Sends the body 1 KB at a time, 20 ms apart.</summary>
        public bool Slow;
        /// <summary>Leaves out Content-Length, so only the closed connection ends the body.</summary>
        public bool NoLength;

        public LoopbackServer()
        {
            m_oListener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)m_oListener.LocalEndpoint).Port; } }

        public string Url(string pName) { return "http://127.0.0.1:" + Port + "/" + pName; }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    TcpClient loClient = m_oListener.AcceptTcpClient();
                    new Thread(() => Answer(loClient)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // Stopped by Dispose.
            }
        }

        private void Answer(TcpClient pClient)
        {
            using (pClient)
            using (NetworkStream loStream = pClient.GetStream())
            {
                try
                {
                    StreamReader loReader = new StreamReader(loStream, Encoding.ASCII);
                    string lsTarget = loReader.ReadLine().Split(' ')[1];
                    long lnStart = 0;
                    string lsLine;
                    while (!string.IsNullOrEmpty(lsLine = loReader.ReadLine()))
                    {
                        if (lsLine.StartsWith("Range: bytes=", StringComparison.OrdinalIgnoreCase))
                            lnStart = long.Parse(lsLine.Substring(13).TrimEnd('-'));
                    }

                    bool lbFirst;
                    lock (Requests)
                    {
                        lbFirst = Requests.Count == 0;
                        Requests.Add(lsTarget + " from " + lnStart);
                    }

                    byte[] lbyFile;
                    if (!Files.TryGetValue(lsTarget.Substring(lsTarget.LastIndexOf('/') + 1), out lbyFile))
                    {
                        Send(loStream, "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                        return;
                    }

                    Send(loStream, string.Format("HTTP/1.1 {0}\r\nContent-Type: application/octet-stream\r\n{1}Connection: close\r\n\r\n",
                        lnStart > 0 ? "206 Partial Content" : "200 OK", NoLength ? "" : "Content-Length: " + (lbyFile.Length - lnStart) + "\r\n"));
                    long lnEnd = lbFirst && BreakFirstResponseAt >= 0 ? BreakFirstResponseAt : lbyFile.Length;
                    for (long i = lnStart; i < lnEnd; i += 1024)
                    {
                        loStream.Write(lbyFile, (int)i, (int)Math.Min(1024, lnEnd - i));
                        if (Slow)
                            Thread.Sleep(20);
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private static void Send(Stream pStream, string pText)
        {
            byte[] lbyText = Encoding.ASCII.GetBytes(pText);
            pStream.Write(lbyText, 0, lbyText.Length);
        }

        public void Dispose()
        {
            m_oListener.Stop();
        }
    }
}
