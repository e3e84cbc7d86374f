/*
 * Runs QuavoDor.exe end to end in a child Mono process against a LoopbackServer, with a fresh
 * temporary folder and home folder per test, and checks the exit code, the bytes that land in the
 * temporary folder and, where it matters, the requests the server logged. Only the cancel test
 * builds the form in this process and drives its download thread by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuavoDor;
using Xunit;

namespace Updater.Tests
{
    public class QuavoDorTests : IDisposable
    {
        // Environment.Exit(-1) as Linux reports it.
        private const int EXIT_FAILED = 255;

        private readonly string m_sTemp = Child.NewFolder();
        private readonly string m_sHome = Child.NewFolder();
        private readonly LoopbackServer m_oServer = new LoopbackServer();

        /// <summary>
        /// Seeds Random with the length, so each size gives the same bytes on every run and files
        /// of different sizes differ.
        /// </summary>
        private static byte[] Bytes(int pLength)
        {
            byte[] lbyData = new byte[pLength];
            new Random(pLength).NextBytes(lbyData);
            return lbyData;
        }

        /// <summary>The system proxy is this server too; only ProxyEnable decides whether it is used.</summary>
        private int Run(params string[] pArgs)
        {
            // TMPDIR sends the child's temporary folder into m_sTemp, HOME keeps its Mono registry
            // per test, and no_proxy is removed so no host skips the proxy.
            return Child.Run("QuavoDor.exe", pArgs, "TMPDIR", m_sTemp, "HOME", m_sHome, "no_proxy", null, "NO_PROXY", null,
                "http_proxy", "http://127.0.0.1:" + m_oServer.Port + "/");
        }

        private void AssertDownloaded(string pName)
        {
            Assert.Equal(m_oServer.Files[pName], File.ReadAllBytes(Path.Combine(m_sTemp, pName)));
        }

        [Fact]
        public void OneUrlIsDownloadedIntoTheTempFolder()
        {
            m_oServer.Files["one.bin"] = Bytes(300000);

            Assert.Equal(0, Run(m_oServer.Url("one.bin")));
            AssertDownloaded("one.bin");
        }

        [Fact]
        public void TwoUrlsWithATotalByteCountAreBothDownloaded()
        {
            m_oServer.Files["first.bin"] = Bytes(200000);
            m_oServer.Files["second.bin"] = Bytes(150000);

            // The last argument is the two sizes added, 200000 + 150000.
            Assert.Equal(0, Run("/language:fr", m_oServer.Url("first.bin"), m_oServer.Url("second.bin"), "350000"));
            AssertDownloaded("first.bin");
            AssertDownloaded("second.bin");
        }

        [Fact]
        public void ABrokenOffDownloadResumesFromTheBytesOnDisk()
        {
            m_oServer.Files["big.bin"] = Bytes(500000);
            // 123904 is 121 whole 1 KB chunks, so the break falls between two writes of the
            // server's loop and the resumed request must start exactly there.
            m_oServer.BreakFirstResponseAt = 123904;

            Assert.Equal(0, Run(m_oServer.Url("big.bin")));
            AssertDownloaded("big.bin");
            Assert.Equal(new[] { "/big.bin from 0", "/big.bin from 123904" }, m_oServer.Requests);
        }

        [Fact]
        public void AFileOfUnknownLengthIsCompleteWhenTheServerClosesTheConnection()
        {
            m_oServer.Files["unsized.bin"] = Bytes(300000);
            m_oServer.NoLength = true;

            Assert.Equal(0, Run(m_oServer.Url("unsized.bin")));
            AssertDownloaded("unsized.bin");
            // A single request shows the closed connection was taken as the end of the file, not
            // as a break to resume.
            Assert.Equal(new[] { "/unsized.bin from 0" }, m_oServer.Requests);
        }

        [Fact]
        public void AFileTheServerDoesNotHaveEndsWithMinusOne()
        {
            Assert.Equal(EXIT_FAILED, Run(m_oServer.Url("missing.bin")));
        }

        [Fact]
        public void TheSystemProxyIsUsedWhenProxyEnableIsSet()
        {
            Child.WriteRegistryValues(Path.Combine(m_sHome, ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/internet settings"),
                "<value name=\"ProxyEnable\" type=\"int\">1</value>");
            m_oServer.Files["proxied.bin"] = Bytes(100000);

            // The .invalid domain never resolves, so the file can only arrive through the proxy
            // that the registry value turns on.
            Assert.Equal(0, Run("http://files.invalid/proxied.bin"));
            AssertDownloaded("proxied.bin");
        }

        [Fact]
        public void CancelStopsTheDownloadAndDeletesThePartialFile()
        {
            // This test runs in the test process, where TMPDIR is not redirected, so a unique name
            // keeps it apart from other files in the real temporary folder.
            string lsName = Guid.NewGuid().ToString("N") + ".bin";
            string lsPath = Path.Combine(Path.GetTempPath(), lsName);
            m_oServer.Files[lsName] = Bytes(2000000);
            // At 1 KB per 20 ms the 2,000,000 bytes take about 40 seconds, so the download is
            // still running when Cancel is pressed.
            m_oServer.Slow = true;

            using (QuavoDorForm loForm = new QuavoDorForm(new[] { m_oServer.Url(lsName) }))
            {
                // The form's own start would end this process when the download is done, so
                // the download thread is started here the way that start does it.
                Thread loThread = new Thread((ThreadStart)Delegate.CreateDelegate(typeof(ThreadStart), loForm, "DownloadThread"));
                typeof(QuavoDorForm).GetField("m_oDownloadThread", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(loForm, loThread);
                loThread.Start();
                // Waits up to 600 × 50 ms = 30 seconds for the first bytes to reach the file.
                for (int i = 0; i < 600 && !(File.Exists(lsPath) && new FileInfo(lsPath).Length > 0); i++)
                    Thread.Sleep(50);
                Assert.True(loThread.IsAlive);

                Button loCancel = loForm.Controls.OfType<Button>().Single();
                // Calling OnClick raises Click without a message loop; the asserts after it expect
                // the thread to have ended and the file to be gone by the time it returns.
                typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(loCancel, new object[] { EventArgs.Empty });

                Assert.False(loThread.IsAlive);
                Assert.False(File.Exists(lsPath));
            }
        }

        public void Dispose()
        {
            m_oServer.Dispose();
            Directory.Delete(m_sTemp, true);
            Directory.Delete(m_sHome, true);
        }
    }
}
