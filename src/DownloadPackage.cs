/*
 * Downloads an update package through the injected downloader, extracts it into a new temp folder
 * and returns that folder's path as the worker result. Download progress events and unzip progress
 * both go to OnWorkerProgress, so a caller sees one progress stream covering both phases. The
 * downloaded archive is deleted whether extraction succeeds or fails, and a failure is logged and
 * rethrown.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.Version;
using PELDEBEX.Client.Language;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Zip;
using VersionInfo = PELDEBEX.Library.Version.VersionInfo;

namespace PELDEBEX.Client.Login.Startup
{
    public class DownloadPackage : AsyncWorker<VersionInfo, string>
    {
        private readonly IDownloader _downloader;

        public DownloadPackage(IDownloader downloader)
        {
            _downloader = downloader;
            // Subscribed here so that progress raised during Download in _Run reaches the worker's
            // progress reporting.
            _downloader.DownloadProgressChanged += OnDownloadProgressChanged;
        }

        protected override string _Run(VersionInfo param)
        {
            var updFile = _downloader.Download(param);
            var updDir = Disk.GetTempFolder(Path.GetTempPath());
            try
            {
                // Directory.CreateDirectory does nothing if the folder already exists, so this is
                // harmless whether or not GetTempFolder created it.
                Directory.CreateDirectory(updDir);
                ((IZipService)new ZipService()).ExtractToDirectory(updFile, updDir, new Progress<AsyncRequestProgress>(o =>
                {
                    // Only reports with Progress status are forwarded, and other statuses are
                    // ignored.
                    if (o.Status == AsyncRequestStatus.Progress)
                    {
                        var msg =LanguageService.GetString(10995);
                        OnWorkerProgress(o.Current, o.Total, msg);
                    }
                }));
                return updDir;
            }
            catch (Exception e)
            {
                m_logger.LogError(e, $@"Failed to unzip the downloaded package: {updFile}");
                throw;
            }
            finally
            {
                // Runs on success and on failure, so only the extracted folder outlives this call.
                Disk.SafeDelete(updFile);
            }
        }

        private void OnDownloadProgressChanged(object o, DownloadProgressEventArgs args)
        {
            OnWorkerProgress(args.BytesReceived, args.TotalBytesToReceive, args.Message);
        }
    }
}
