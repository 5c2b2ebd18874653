/*
 * Extracts a zip archive into a folder entry by entry, creating each entry's folder first. Through
 * the given IProgress it reports one Progress step per entry, then a single Completed report.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace PELDEBEX.Utils.Zip
{
    public enum AsyncRequestStatus
    {
        Progress,
        Completed
    }

    public class AsyncRequestProgress
    {
        public AsyncRequestStatus Status { get; set; }
        public long Current { get; set; }
        public long Total { get; set; }
    }

    public interface IZipService
    {
        void ExtractToDirectory(string zipFile, string folder, IProgress<AsyncRequestProgress> progress);
    }

    /// <summary>
    /// The method is implemented explicitly, so it can be called only through an IZipService
    /// reference.
    /// </summary>
    public class ZipService : IZipService
    {
        /// <summary>Extracts every entry, reporting the entries done after each one.</summary>
        void IZipService.ExtractToDirectory(string zipFile, string folder, IProgress<AsyncRequestProgress> progress)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                int total = archive.Entries.Count;
                for (int i = 0; i < total; i++)
                {
                    ZipArchiveEntry entry = archive.Entries[i];
                    string path = Path.Combine(folder, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // Entries with an empty Name are folder entries whose folder was just created,
                    // so only files are written. ExtractToFile overwrites existing files.
                    if (entry.Name.Length != 0)
                        entry.ExtractToFile(path, true);
                    // Current counts entries, not bytes: for 4 entries it runs from 1 to 4, and
                    // Completed then reports 4 of 4.
                    progress.Report(new AsyncRequestProgress { Status = AsyncRequestStatus.Progress, Current = i + 1, Total = total });
                }
                progress.Report(new AsyncRequestProgress { Status = AsyncRequestStatus.Completed, Current = total, Total = total });
            }
        }
    }
}
