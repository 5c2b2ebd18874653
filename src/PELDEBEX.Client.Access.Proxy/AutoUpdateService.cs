/*
 * Asks the server whether a newer version of the installed product exists, downloads an update
 * package to a temporary file, and downloads test bytes to measure speed. All three calls go
 * through the ClientImpl given at construction, which builds the URL and throws with the server's
 * text when it refuses. DownloadPackage raises OnProgress after each chunk it writes.
 */
using System;
using System.IO;
using System.Net;
using PELDEBEX.Library.Version;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.Client.Access.Proxy
{
    /// <summary>The server's update service: newer versions and their packages.</summary>
    public class AutoUpdateService
    {
        private readonly ClientImpl m_client;

        internal AutoUpdateService(ClientImpl client)
        {
            m_client = client;
        }

        /// <summary>Raised while DownloadPackage runs.</summary>
        public event EventHandler<FileTransferEventArgs> OnProgress;

        /// <summary>The newer version the server offers for the installed product, else null.</summary>
        public VersionInfo CheckVersionInfo(VersionInfo installed)
        {
            string answer = m_client.SendText("update/version?product=" + Uri.EscapeDataString(installed.Product) +
                                              "&version=" + Uri.EscapeDataString(installed.Version));
            // An empty answer means there is no newer version. Otherwise the text is
            // product;version;package, so "A;2;p" gives Product A, Version 2 and Package p.
            if (answer.Length == 0)
                return null;
            string[] fields = answer.Split(';');
            // An answer with fewer than three fields throws IndexOutOfRangeException here.
            return new VersionInfo { Product = fields[0], Version = fields[1], Package = fields[2] };
        }

        /// <summary>Downloads the package into a temporary file and returns its path.</summary>
        public string DownloadPackage(string package)
        {
            // GetTempFileName already creates an empty file, which File.Create truncates. The file
            // is left on disk for the caller.
            string file = Path.GetTempFileName();
            using (HttpWebResponse response = m_client.Send("update/package?name=" + Uri.EscapeDataString(package)))
            using (Stream input = response.GetResponseStream())
            using (FileStream output = File.Create(file))
            {
                var buffer = new byte[64 * 1024];
                long done = 0;
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, read);
                    done += read;
                    // ContentLength is -1 when the server sends no length, so BytesPercent stays 0
                    // for the whole download.
                    OnProgress?.Invoke(this, new FileTransferEventArgs(done, response.ContentLength));
                }
            }
            return file;
        }

        /// <summary>Downloads the given number of bytes, to measure the speed.</summary>
        public byte[] DownloadTest(int bytes)
        {
            using (HttpWebResponse response = m_client.Send("update/test?bytes=" + bytes))
            using (var output = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(output);
                // The whole test body is held in memory.
                return output.ToArray();
            }
        }
    }
}
