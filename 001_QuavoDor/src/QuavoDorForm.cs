using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Net;
using System.IO;

namespace QuavoDor
{
    public partial class QuavoDorForm : Form
    {
        public static int s_iReturnCode = -1;

        private const string REGISTRY_KEY = "Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings";
        private const string PROXY_ENABLE_KEY = "ProxyEnable";
        private const string PROXY_CONFIG_FILE_KEY = "AutoConfigURL";

        private const string STATUS_SUCCESS = "success";

        private const int FRUITLESS_RECONNECT_ATTEMPTS = 3;
        private const int RECONNECT_ATTEMPTS = 15;
        private const int RUNNING_AVERAGES_MAX_STORED = 7;

        private const int DEFAULT_TIMEOUT = 20 * 1000;
        private const int DEFAULT_BUFFER_SIZE = 4 * 1024;
        private const int LARGE_BUFFER_SIZE = 100 * 1024;

        private const double MESSAGE_UPDATE_FREQUENCY = 1.5; //seconds

        private Dictionary<string, string> m_oFiles;
        private Thread m_oDownloadThread;
        private bool m_bUserCancelled;
        private bool m_bShowDebugMessages;
        private List<long> m_oRunningAverages;
        private DateTime m_oLastStatusMessageUpdateTime;
        private long m_lLastStatusMessageByteCount;
        private long m_lMultiFileByteCount;
        private long m_lCompletedFileBytesRead;

        public delegate void HandlerDownloadFileProgress(long pBytesDownloaded, long pBytesTotal);
        public delegate void HandlerDownloadFilename(string pFileName);

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public QuavoDorForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor that take in a list of URLs that need to be downloaded
        /// </summary>
        /// <param name="pDownloadUrls">The list of URLs</param>
        public QuavoDorForm(string[] pDownloadUrls)
        {
            InitializeComponent();

            m_oLastStatusMessageUpdateTime = DateTime.Now;
            m_lLastStatusMessageByteCount = 0;
            m_lMultiFileByteCount = 0;
            m_lCompletedFileBytesRead = 0;

            m_oRunningAverages = new List<long>();
            m_oFiles = new Dictionary<string, string>();
												
            foreach (string lsDownloadUrl in pDownloadUrls)
            {
                if (lsDownloadUrl == "/debug")
                {
                    m_bShowDebugMessages = true;
                    continue;
                }
                if (lsDownloadUrl.StartsWith("/language:"))
                {
                    try
                    {
                        string lsLanguage = lsDownloadUrl.Substring(10);
                        System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(lsLanguage);
                    }
                    catch  
                    {
                        // Unable to set the specified language.
                    }
                    continue;
                }

                long lnNumber;
                if (long.TryParse(lsDownloadUrl, out lnNumber))
                {
                    m_lMultiFileByteCount += lnNumber;
                    continue;
                }
                m_oFiles.Add(lsDownloadUrl, Path.Combine(Path.GetTempPath(), Path.GetFileName(lsDownloadUrl)));
            }

            if (m_oFiles.Count == 1)
                m_lMultiFileByteCount = 0;
        }
        #endregion

        private void QuavoDorForm_Load(object sender, EventArgs e)
        {
            this.Text = Properties.Resources.StrTitle;
            buttonCancel.Text = Properties.Resources.StrCancel;


            timerInitialDelay.Start();
        }

        private void timerInitialDelay_Tick(object sender, EventArgs e)
        {
            try
            {
                timerInitialDelay.Stop();
                if (m_oFiles != null && m_oFiles.Count > 0)
                {
                    m_oDownloadThread = new System.Threading.Thread(new System.Threading.ThreadStart(DownloadThread));
                    m_oDownloadThread.Name = "Download Thread";
                    m_oDownloadThread.IsBackground = true;
                    m_oDownloadThread.Start();

                    while (m_oDownloadThread != null && m_oDownloadThread.IsAlive)
                    {
                        System.Threading.Thread.Sleep(20);
                        Application.DoEvents();
                    }
                }
            }
            catch
            {
                return;
            }
            finally
            {
                Environment.Exit(s_iReturnCode);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            m_bUserCancelled = true;
            while (m_oDownloadThread != null && m_oDownloadThread.IsAlive)
            {
                System.Threading.Thread.Sleep(20);
                Application.DoEvents();
            }

            foreach (string lsFileName in m_oFiles.Values)
            {
                if (File.Exists(lsFileName))
                    try
                    {
                        File.Delete(lsFileName);
                    }
                    catch
                    {
                    }
            }
        }

        /// <summary>
        /// Read if a proxy setting needs to be used. After, determines if there is an auto-config proxy script file.
        /// </summary>
        public bool ProxyRequired
        {
            get
            {
                RegistryKey loSubkey = null;
                try
                {
                    loSubkey = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY);
                    if (loSubkey != null)
                    {
                        bool lbProxyScriptRequired = false;
                        int lProxyEnable = (int)loSubkey.GetValue(PROXY_ENABLE_KEY, 0);

                        if (lProxyEnable == 0)
                        {
                            // Direct connection, but now need to check if an auto-config script is required to find the URL.
                            string lsProxyScript = loSubkey.GetValue(PROXY_CONFIG_FILE_KEY) as string;
                            lbProxyScriptRequired = !string.IsNullOrEmpty(lsProxyScript);
                        }

                        return lProxyEnable != 0 ? true : lbProxyScriptRequired;
                    }
                }
                catch
                {
                }
                finally
                {
                    if (loSubkey != null)
                        loSubkey.Close();
                }

                return false;
            }
        }

        /// <summary>
        /// Establish a connection to the server and download the given URL file into
        /// a shadow copy
        /// </summary>
        /// <param name="pURL">The URL to download from</param>
        /// <param name="pTimeOut">The time to wait until you disconnect when attempting to connect.</param>
        /// <param name="pRetryCount">The number of times to try connecting to the URL.</param>
        /// <param name="pStartByte">The starting byte of the file to download from the hosted download file.</param>
        /// <param name="pWebResponse">The resulting response to the URL connection attempt.</param>
        /// <param name="pStream">The stream generated from the 'reading' of the server URL.</param>
        /// <returns>True if the connection was established, otherwise false.</returns>
        public bool TryReadURL(string pURL, int pTimeOut, int pRetryCount, long pStartByte, out WebResponse pWebResponse, out Stream pStream)
        {
            // In the WebRequest, we need to check to determine if a proxy config file is required.
            WebRequest loRequest = null;

            // Initialize out vars
            pWebResponse = null;
            pStream = null;

            for (int i=0;i<pRetryCount;i++)
            {
                try
                {
                    Uri loURI = new Uri(pURL);
                    loRequest = WebRequest.Create(loURI);

                    // If we require a specific proxy script file, find the file.
                    if (ProxyRequired)
                    {
                        IWebProxy loProxy = WebRequest.GetSystemWebProxy();
                        loRequest.Proxy = loProxy;
                    }
                    else
                    {
                        // We don't need it, so null it out.
                        loRequest.Proxy = null;
                    }

                    // Set the user client agent.
                    HttpWebRequest loHTTPRequest = loRequest as HttpWebRequest;
                    if (loHTTPRequest != null)
                        loHTTPRequest.UserAgent = ".NET/2.0";

                    // Add the start on a range, if needed.
                    if (pStartByte != 0)
                        loHTTPRequest.AddRange(pStartByte);

                    loRequest.Timeout = pTimeOut;
                    pWebResponse = loRequest.GetResponse();
                    pStream = pWebResponse.GetResponseStream();

                    return true;
                }
                catch
                {
                    // Continue looping back through try.
                }
            }
            return false;
        }

        /// <summary>
        /// Download an entire file based off the given URL
        /// </summary>
        /// <param name="pFileURL">The URL to download the file from</param>
        /// <param name="pProgressCallback">The logic to update the UI while the downnload is occurring</param>
        /// <param name="pStartByte">The starting byte to read from</param>
        /// <param name="pStatusMessage">Out param for the error message, if any, returned</param>
        /// <param name="pBytesTotal">The total size of the file downloaded</param>
        /// <param name="pOutStream">The stream to write the downloaded bytes into</param>
        /// <param name="pTimeout">The amount of time to wait between bursts of bytes being downloaded</param>
        /// <returns>True if the download was successfully completed, false otherwise.</returns>
        public bool DownloadFile(string pFileURL, HandlerDownloadFileProgress pProgressCallback, long pStartByte, out string pStatusMessage, out long pBytesTotal, Stream pOutStream, int pTimeout)
        {
            pStatusMessage = string.Empty;
            pBytesTotal = 0;
            long lnContentLength = 0;

            if (!string.IsNullOrEmpty(pFileURL))
            {
                WebResponse loResponse = null;
                Stream loInStream = null;
                try
                {
                    // Try and read the URL - with multiple attempts, in-case the server is busy
                    if (!TryReadURL(pFileURL, pTimeout, 3, pStartByte, out loResponse, out loInStream))
                    {
                        pStatusMessage = "Error: URL Error";
                        return false;
                    }

                    lnContentLength = loResponse.ContentLength + pStartByte;
                    pBytesTotal = lnContentLength;

                    // Ensure the response is not empty
                    if (loResponse.ContentType == null)
                    {
                        pStatusMessage = "Error: Failed URL with empty response";
                        return false;
                    }

                    m_oLastStatusMessageUpdateTime = DateTime.Now;
                    

                    const int lnBufferSize = LARGE_BUFFER_SIZE;
                    int lnBytesRead = -1;
                    byte[] lbyBuffer = new byte[lnBufferSize];
                    int lnLoopCounter = -1;
                    long lnUpdatedBytesRead = pStartByte;
                    long lnBytesReadForProgress = pStartByte;

                    do
                    {
                        Application.DoEvents();
                        if (m_bUserCancelled)
                        {
                            return true;
                        }

                        lnLoopCounter++;
                        lnBytesRead = loInStream.Read(lbyBuffer, 0, lnBufferSize);
                        pOutStream.Write(lbyBuffer, 0, lnBytesRead);
                        lnUpdatedBytesRead += lnBytesRead;

                        // Only update UI ever 8 times, or we'll flood the message queue
                        if (lnLoopCounter % 8 == 0 && lnContentLength > 0)
                        {
                            if (lnUpdatedBytesRead > lnContentLength)
                                lnContentLength = lnUpdatedBytesRead;

                            if (pProgressCallback != null && lnUpdatedBytesRead > lnBytesReadForProgress)
                            {
                                lnBytesReadForProgress = lnUpdatedBytesRead;
                                pProgressCallback(lnBytesReadForProgress, lnContentLength);
                            }
                        }
                    } while (lnBytesRead != 0);

                    // With no content length, the whole file is what was read until the stream ended
                    if (loResponse.ContentLength < 0)
                        pBytesTotal = lnContentLength = lnUpdatedBytesRead;

                    // Always update one last time
                    if (pProgressCallback != null)
                    {
                        pProgressCallback(lnContentLength, lnContentLength);
                    }

                    // Flush streams
                    pOutStream.Flush();

                    // Success
                    pStatusMessage = STATUS_SUCCESS;
                    return true;
                }
                catch (Exception e)
                {
                    // Return the error to be displayed if needed
                    pStatusMessage = "Error: Exception " + e.Message;

                    // Failure
                    return false;
                }
                finally
                {
                    // Free local resources
                    if (loInStream != null)
                        loInStream.Close();
                    if (loResponse != null)
                        loResponse.Close();
                }
            }

            // Invalid URL
            return false;
        }

        /// <summary>
        /// Download Thread
        /// </summary>
        private void DownloadThread()
        {
            FileStream loOutputFileStream = null;
            int lnFilesDownloadCount = 0;

            try
            {

                if (m_lMultiFileByteCount != 0)
                    UpdateProgress(0,0);

                foreach (string lsURL in m_oFiles.Keys)
                {
                    m_oRunningAverages.Clear();
                    UpdateFileName(string.Format(Properties.Resources.StrDownloadingFile, Path.GetFileName(lsURL)));
                    if (m_lMultiFileByteCount == 0)
                        UpdateProgress(0, 0);
                    loOutputFileStream = File.Open(m_oFiles[lsURL], FileMode.Create, FileAccess.Write);
                    
                    long lnBytesDownloaded = 0;
                    for (int i = 0; i < RECONNECT_ATTEMPTS; i++)
                    {
													
                        string lsStatusMessage;
                        long   lnBytesInTotal;

                        if (i > 0)
                        {
                            // This is a resume, it needs to either be appended to the existing file or recreate it
                            if (lnBytesDownloaded > 0)
                            {
                               loOutputFileStream = File.Open(m_oFiles[lsURL], FileMode.Append, FileAccess.Write);
                            }
                            else if (i <= FRUITLESS_RECONNECT_ATTEMPTS)
                            {
                               loOutputFileStream = File.Open(m_oFiles[lsURL], FileMode.Create, FileAccess.Write);
                            }
                            else
                            {
                                // Just give up we can't do anything
                                return;
                            }
                        }

                        if (!DownloadFile(lsURL, UpdateProgress, lnBytesDownloaded, out lsStatusMessage, out lnBytesInTotal, loOutputFileStream, DEFAULT_TIMEOUT))
                        {
                            if (m_bShowDebugMessages)
                                MessageBox.Show(lsStatusMessage);

                            if (!m_bUserCancelled)
                            {
                                if ((i + 1) < RECONNECT_ATTEMPTS)
                                {
                                    // If remaining reconnect attempts
                                    UpdateFileName(Properties.Resources.StrDisconnected);
                                }
                                else
                                {
                                    // If no remaining attempts, show error
                                    MessageBox.Show(Properties.Resources.StrProblemDownloading);
                                    try
                                    {
                                        System.Diagnostics.Process.Start("http://www.vendor-updates.example/us/support/updates.asp");
                                    }
                                    catch
                                    { }

                                }
                            }
                        }

                        // We're done here
                        if (m_bUserCancelled)
                        {
                            return;
                        }

						loOutputFileStream.Close();

                        if (File.Exists(m_oFiles[lsURL]))
                        {
                            FileInfo loCachedFile = new FileInfo(m_oFiles[lsURL]);
                            lnBytesDownloaded = loCachedFile.Length;

                            if (lnBytesInTotal > 0 && lnBytesDownloaded == lnBytesInTotal)
                            {
                                // Success, leave
                                lnFilesDownloadCount++;
                                break;
                            }
                        }
                    }
                }
                
            }
            catch
            {
                if (m_bShowDebugMessages)
                    MessageBox.Show("in outer catch block of DownloadThread()");
                
            }
            finally
            {
                if (loOutputFileStream != null)
                    loOutputFileStream.Close();

                if (lnFilesDownloadCount == m_oFiles.Count)
                    s_iReturnCode = 0;

            }
        }

        /// <summary>
        /// UpdateFileName
        /// </summary>
        /// <param name="pFileNameMsg">The message to show in the dialog</param>
        private void UpdateFileName(string pFileNameMsg)
        {
            if (!this.InvokeRequired)
            {
                try
                {
                    labelDownloadingFile.Text = pFileNameMsg;
                }
                catch
                {
                }
            }
            else
            {
                this.Invoke(new HandlerDownloadFilename(UpdateFileName), new object[] { pFileNameMsg });
            }
        }

        /// <summary>
        /// UpdateProgress
        /// </summary>
        /// <param name="pBytesRead">The number of bytes downloaded</param>
        /// <param name="pTotalBytes">The total size of the download</param>
        private void UpdateProgress(long pBytesRead, long pTotalBytes)
        {
            if (!this.InvokeRequired)
            {
                try
                {
                    long lnTotalBytes = pTotalBytes;
                    long lnBytesRead = pBytesRead + m_lCompletedFileBytesRead;

                    // Make sure that we haven't overcounted since we've completed one file
                    // contenct length + byteread should always be equal to what is written to disk.
                    // Since we're using the same base number for byteread = sum of read for each file
                    // this could potentially be larger then total bytes, to be sure we set total bytes to 
                    // bytes read.
                    if (m_lMultiFileByteCount != 0 && lnBytesRead < m_lLastStatusMessageByteCount)
                    {                        
                        m_lCompletedFileBytesRead = m_lLastStatusMessageByteCount;
                        lnBytesRead = pBytesRead + m_lCompletedFileBytesRead;
                    }

                    //We are using an expected amount of data
                    if (m_lMultiFileByteCount != 0 && lnBytesRead <= m_lMultiFileByteCount)
                    {
                        lnTotalBytes = m_lMultiFileByteCount;
                    }
                    // Make sure that we haven't overcounted significantly since our total is an
                    // estimate based in GBs
                    else if (lnBytesRead > lnTotalBytes)
                    {
                        lnBytesRead = lnTotalBytes; 
                    }

                    int lnProgress = (int)((lnBytesRead * 100) / lnTotalBytes);
                    progressBarDownload.Value = lnProgress;

                    double ldSecondsSinceLastUpdate = DateTime.Now.Subtract(m_oLastStatusMessageUpdateTime).TotalSeconds;
                    if (ldSecondsSinceLastUpdate > MESSAGE_UPDATE_FREQUENCY)
                    {
                        long lnKBPerSecond = (lnBytesRead - m_lLastStatusMessageByteCount) / (long)(1024 * ldSecondsSinceLastUpdate);

                        // Make sure that we don't see weird logic
                        if (lnKBPerSecond >= 0)
                        {
                            m_oRunningAverages.Add(lnKBPerSecond);
                        }

                        // Make sure the running average stays to the set length
                        if (m_oRunningAverages.Count > RUNNING_AVERAGES_MAX_STORED)
                        {
                            m_oRunningAverages.RemoveAt(0);
                        }

                        // Running Average to get a more stable estimate
                        if (m_oRunningAverages.Count > 1)
                        {
                            long lnSum = 0;
                            foreach (long lnRate in m_oRunningAverages)
                            {
                                lnSum = lnSum + lnRate;
                            }
                            lnKBPerSecond = lnSum / m_oRunningAverages.Count;
                        }

                        TimeSpan loTimeRemaining = TimeSpan.MinValue;

                        // Only display a estimated time remaining when we have at least one measurement.
                        if (lnKBPerSecond > 0)
                            loTimeRemaining = new TimeSpan(0, 0, (int)((lnTotalBytes - lnBytesRead) / (1024 * lnKBPerSecond)));


                        labelDownloadProgress.Text = string.Format(Properties.Resources.StrDownloadProgress, (lnBytesRead / 1048576.0),
																																				(lnTotalBytes / 1048576),
																																				lnKBPerSecond);

                        if (loTimeRemaining.Hours > 0)
                        {
                            labelEstimatedTimeRemaining.Text = string.Format(Properties.Resources.StrEstimatedTimeRemainingHourMinSec,
                                                                              loTimeRemaining.Hours, loTimeRemaining.Minutes, loTimeRemaining.Seconds);
                        }
                        else if (loTimeRemaining >= TimeSpan.Zero)
                        {
                            labelEstimatedTimeRemaining.Text = string.Format(Properties.Resources.StrEstimatedTimeRemainingMinSec,
                                                                             loTimeRemaining.Minutes, loTimeRemaining.Seconds);
                        }

                        m_oLastStatusMessageUpdateTime = DateTime.Now;
                        m_lLastStatusMessageByteCount = lnBytesRead;
                    }
                }
                catch
                {

                }
            }
            else
            {
                this.Invoke(new HandlerDownloadFileProgress(UpdateProgress), new object[] { pBytesRead, pTotalBytes });
            }
        }
    }
}
