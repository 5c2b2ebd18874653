/*
 * Downloads a client package over HTTP into a temporary file and measures download speed for the
 * downloader interface. Download starts an asynchronous WebClient transfer and then blocks,
 * polling a flag once a second. The flag is set by the completion handler, which also stores any
 * error for Download to rethrow. While the transfer runs, progress events are turned into
 * localized messages for subscribers. TestSpeed first sends a HEAD request through IsValidUrl to
 * check the version's package URL, then times a synchronous download of a fixed test file under
 * the base URL.
 */
#region

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using log4net;
using PELDEBEX.Client.Language;
using PELDEBEX.Utils.Common;
using PELDEBEX.Library.Version;

#endregion

namespace PELDEBEX.Client.Login.Startup
{
    public class WebDownloader : IDownloader
    {
        /// <summary>
        /// Name of the file timed by TestSpeed; it sits directly under the base URL, not under a
        /// version folder.
        /// </summary>
        private const string m_testUrl = "Sample.exe";
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly string m_baseUrl;
        /// <summary>
        /// Polled by Download and set to true only by the completion handler.
        /// </summary>
        private bool m_downloaded;
        /// <summary>
        /// Failure reported by the completion handler, deleted-file cleanup and rethrow happen in
        /// Download.
        /// </summary>
        private Exception m_error;
        private EventHandler<DownloadProgressEventArgs> m_downloadProgressChanged;

        public WebDownloader(string baseUrl)
        {
            m_baseUrl = baseUrl;
        }

        /// <summary>
        /// Uses a fixed default base URL.
        /// </summary>
        public WebDownloader() : this("http://downloads.example/downloads/client")
        {
        }

        #region IDownloader Members

        /// <summary>
        ///     Downloads the specified version from the website
        /// </summary>
        /// <param name="versionInfo">Version to download</param>
        /// <returns>File on disk</returns>
        public string Download(VersionInfo versionInfo)
        {
            // Cleared before the transfer starts so the wait loop below waits for this download
            // and not an earlier one.
            m_downloaded = false;
            // URL is base, then the version's text, then its package name; for example a version
            // text of 1.2 and package client.zip end in /1.2/client.zip.
            string url = string.Format("{0}/{1}/{2}", m_baseUrl, versionInfo, versionInfo.Package);
            var client = new WebClient();
            // GetTempFileName creates an empty file that the download overwrites; on success the
            // caller gets this path and owns the file.
            string tempFile = Path.GetTempFileName();

            // Handlers are attached before DownloadFileAsync so no progress or completion event is
            // missed.
            client.DownloadProgressChanged += (this.webClient_DownloadProgressChanged);
            client.DownloadFileCompleted += (this.webClient_DownloadFileCompleted);
            client.DownloadFileAsync(new Uri(url), tempFile);

            // Blocks the calling thread until completion, so Download can return up to a second
            // after the transfer ends.
            while (!m_downloaded)
                Thread.Sleep(TimeSpan.FromSeconds(1));

            if (m_error != null)
            {
                // On failure the temp file is removed, so only successful downloads leave a file
                // behind.
                Disk.SafeDelete(tempFile);
                throw m_error;
            }
            return tempFile;
        }

        public event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged
        {
            // Subscribers are kept in the private delegate field and invoked by
            // webClient_DownloadProgressChanged.
            add { m_downloadProgressChanged += value; }
            remove { m_downloadProgressChanged -= value; }
        }

        /// <summary>
        ///     Tests the transfer speed
        /// </summary>
        /// <param name="versionInfo">The version to test the speed with.</param>
        /// <returns>
        ///     Speed in bytes;
        ///     Retrns 0 if url is not valid; 0 if file could not be downloaded; 0 if speed could not be tested
        /// </returns>
        public int TestSpeed(VersionInfo versionInfo)
        {
            string url = string.Format("{0}/{1}/{2}", m_baseUrl, versionInfo, versionInfo.Package);
            // The HEAD check uses the version's package URL, while the timed download below uses
            // the test file.
            bool canTestSpeed = IsValidUrl(url);
            if (!canTestSpeed)
                return 0;
            string tempFile = Path.GetTempFileName();
            try
            {
                var client = new WebClient();
                Stopwatch sw = Stopwatch.StartNew();
                client.DownloadFile(string.Format("{0}/{1}", m_baseUrl, m_testUrl), tempFile);
                // Bytes divided by elapsed seconds, truncated to int; for example 2,000,000 bytes
                // in 4 seconds gives 500,000.
                var speed = (int) (new FileInfo(tempFile).Length/sw.Elapsed.TotalSeconds);
                Disk.SafeDelete(tempFile);
                return speed;
            }
            catch (Exception ex)
            {
                // Any failure during the timed download gives 0, the same result as an invalid
                // URL.
                m_logger.Error("Error on test web speed.", ex);
                Disk.SafeDelete(tempFile);
                return 0;
            }
        }

        #endregion

        /// <summary>
        ///     Triggered when download is finished.
        ///     Keeps its error, if any, and sets m_downloaded to true
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void webClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The error is stored before the flag is set, so Download reads the error after it
            // sees the flag.
            m_error = e.Error;
            m_downloaded = true;
        }

        /// <summary>
        ///     Triggered when transfer status of file is changed
        /// </summary>
        /// <param name="sender">Sender of this event</param>
        /// <param name="e">Event arguments</param>
        private void webClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // With no subscribers nothing is formatted.
            if (m_downloadProgressChanged != null)
            {
                // The percentage is passed as the first argument to the localized format string.
                string message = string.Format(LanguageService.GetString("Progress.TransferringData"),
                                               e.ProgressPercentage);
                m_downloadProgressChanged(this, new DownloadProgressEventArgs(message,
                                                                              e.BytesReceived,
                                                                              e.TotalBytesToReceive));
            }
        }

        /// <summary>
        ///     Checks if a given url is valid
        /// </summary>
        /// <param name="url">url to test</param>
        /// <returns>True if url is valid</returns>
        private bool IsValidUrl(string url)
        {
            try
            {
                var webRequest = (HttpWebRequest) WebRequest.Create(url);
                // HEAD fetches only headers; the request gives up after 5000 milliseconds.
                webRequest.Timeout = 5000;
                webRequest.Method = "HEAD";

                var webResponse = (HttpWebResponse) webRequest.GetResponse();

                int code = (int) webResponse.StatusCode;
                // The response is closed before returning so its connection is released.
                webResponse.Close();
                // Status codes 100 to 399 count as valid; codes outside both ranges fall through
                // to false without logging.
                if (code >= 100 && code < 400)
                {
                    return true;
                }
                if (code >= 500 && code <= 510)
                {
                    m_logger.Warn(string.Format("The remote server has thrown an internal error. Url is not valid: {0}",
                                                url));
                    return false;
                }
            }
            catch (WebException webEx)
            {
                // ProtocolError means the server answered with an error status; this returns false
                // without logging, while timeouts and other statuses are logged as warnings.
                if (webEx.Status == WebExceptionStatus.ProtocolError)
                {
                    return false;
                }
                m_logger.Warn(string.Format("Unhandled status [{0}] returned for url: {1}", webEx.Status, url), webEx);
            }
            catch (Exception ex)
            {
                // Any other exception is logged as an error and the method returns false.
                m_logger.Error(string.Format("Could not test url {0}.", url), ex);
            }
            return false;
        }
    }
}
