/*
 * Wraps WebClient so every request gets a timeout in milliseconds, set by the constructor (60000
 * by default) and applied in GetWebRequest. The constructor forces TLS 1.2 through
 * ServicePointManager, which changes that setting for the whole process. The lowercase helpers
 * swallow all exceptions, so callers see a failure only as an empty string or a missing file.
 */
using System;
using System.Net;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace Launcher
{
    class Networking : WebClient
    {
        private int timeout;
        private EventWaitHandle asyncWait = new ManualResetEvent(false);
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        private void Networking_ProgressChanged(object sender, DownloadProgressChangedEventArgs e) { }

        private void Networking_DownloadCompleted(object sender, AsyncCompletedEventArgs e) { }

        public Networking(int timeout = 60000)
        {
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            this.timeout = timeout;
            DownloadProgressChanged += Networking_ProgressChanged;
            DownloadFileCompleted += Networking_DownloadCompleted;
        }

        /// <summary>
        /// Runs for each request the base class makes, including DownloadFile and DownloadString,
        /// so the timeout covers all of them.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = timeout;
            return request;
        }

        public string downloadString(string url)
        {
            try
            {
                return DownloadString(url);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public void downloadFile(string url, string path)
        {
            try
            {
                asyncWait.Reset();
                // Starts the download and returns before it completes.
                DownloadFileAsync(new Uri(url), path);
            }
            catch (Exception) { }
        }

        public void downloadTextFile(string url, string path)
        {
            try
            {
                string Result = DownloadString(url);
                // The file is created only after the whole response string arrives, so a failed
                // request writes nothing.
                StreamWriter writer = new StreamWriter(path);

                writer.Write(Result);
                writer.Flush();
                writer.Close();
            }
            catch (Exception) { }
        }
    }
}
