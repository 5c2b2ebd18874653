/*
 * Carries one download progress report: a display message plus bytes received and bytes expected,
 * which DownloadPackage forwards unchanged to its worker progress.
 */
using System;

namespace PELDEBEX.Client.Login.Startup
{
    public class DownloadProgressEventArgs : EventArgs
    {
        public DownloadProgressEventArgs(string message, long bytesReceived, long totalBytesToReceive)
        {
            Message = message;
            BytesReceived = bytesReceived;
            TotalBytesToReceive = totalBytesToReceive;
        }

        public string Message { get; set; }
        public long BytesReceived { get; set; }
        public long TotalBytesToReceive { get; set; }
    }
}
