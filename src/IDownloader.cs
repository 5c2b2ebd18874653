using PELDEBEX.Library.Version;

namespace PELDEBEX.Client.Login.Startup
{
    /// <summary>Defines the interface of a downloader</summary>    
    public interface IDownloader
    {        
        /// <summary>Downloads a VersionInfo</summary> 
        /// <param name="versionInfo">the specified versionInfo need to be downloaded</param>       
        string Download(VersionInfo versionInfo);

        /// <summary>Measures the download speed in bytes per second; 0 when it cannot.</summary>
        int TestSpeed(VersionInfo versionInfo);

        /// <summary>
        /// Raised while Download runs so callers can report progress; handlers receive
        /// DownloadProgressEventArgs and should not assume the download has finished.
        /// </summary>
        event System.EventHandler<DownloadProgressEventArgs> DownloadProgressChanged;        
    }
}
