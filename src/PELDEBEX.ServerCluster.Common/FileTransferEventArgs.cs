/*
 * Carries a transfer's byte counts and derives a whole percentage from them.
 */
using System;

namespace PELDEBEX.ServerCluster.Common
{
    public class FileTransferEventArgs : EventArgs
    {
        public FileTransferEventArgs(long bytesTransferred, long bytesTotal)
        {
            BytesTransferred = bytesTransferred;
            BytesTotal = bytesTotal;
        }

        public long BytesTransferred { get; }
        public long BytesTotal { get; }
        /// <summary>
        /// 512 of 2048 gives 25. A total of 0 or less, such as an unknown length, gives 0.
        /// </summary>
        public int BytesPercent => BytesTotal <= 0 ? 0 : (int)(BytesTransferred * 100 / BytesTotal);
    }
}
