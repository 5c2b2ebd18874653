/*
 * Downloads an update package through the current server's auto-update database and measures the
 * server's download speed. Download attaches a progress handler only while DownloadPackage runs,
 * and that handler re-raises each transfer event as DownloadProgressChanged with a localized
 * message. TestSpeed times four fixed-size test downloads and returns bytes per second, or 0 on
 * any failure.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using log4net;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.Version;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.Client.Login.Startup {
    public class ServerDownloader : IDownloader {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region IDownloader Members

        public string Download(VersionInfo versionInfo) {
            var autoUpdateDB = ServerProvider.Server.AutoUpdateDB;
            // The handler is removed again after the download, so repeated downloads on the same
            // server raise each progress event once.
            autoUpdateDB.OnProgress += autoUpdateDB_OnProgress;

            try {
                return autoUpdateDB.DownloadPackage(versionInfo.Package);
            } finally {
                autoUpdateDB.OnProgress -= autoUpdateDB_OnProgress;
            }
        }

        public event EventHandler<DownloadProgressEventArgs> DownloadProgressChanged;

        public int TestSpeed(VersionInfo versionInfo) {
            try {
                var autoUpdateDB = ServerProvider.Server.AutoUpdateDB;

                var stopWatch = Stopwatch.StartNew();
                for (var i = 0; i < 4; i++) {
                    autoUpdateDB.DownloadTest(1024 * 64);
                }
                // The numerator 1024 * 256 equals the four 1024 * 64 requests combined; if they
                // take 0.5 s the result is 524,288 bytes per second.
                var bytesPerSec = (int)((1024 * 256) / stopWatch.Elapsed.TotalSeconds);

                return bytesPerSec;
            } catch (Exception exc) {
                m_logger.Error("Error on test server speed.", exc);
            }
            return 0;
        }

        private void autoUpdateDB_OnProgress(object sender, FileTransferEventArgs e) {
            // With no subscribers the transfer event is dropped; otherwise BytesPercent is
            // formatted into the localized progress template.
            if (DownloadProgressChanged != null) {
                DownloadProgressChanged(this,
                    new DownloadProgressEventArgs(string.Format(LanguageService.GetString("Progress.TransferringData"), e.BytesPercent),
                                                  e.BytesTransferred, e.BytesTotal));
            }
        }

        #endregion
    }
}
