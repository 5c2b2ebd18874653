using System;
using System.IO;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    public static class Disk
    {
        private static readonly ILogger m_logger = AppLogger.CreateLogger(typeof(Disk));

        /// <summary>A new, unique folder path below the parent; the folder is not created.</summary>
        public static string GetTempFolder(string parent)
        {
            return Path.Combine(parent, Guid.NewGuid().ToString("N"));
        }

        /// <summary>Deletes the file; a failure is logged, not thrown.</summary>
        public static void SafeDelete(string file)
        {
            try
            {
                File.Delete(file);
            }
            catch (Exception e)
            {
                m_logger.LogError(e, "Could not delete {file}", file);
            }
        }
    }
}
