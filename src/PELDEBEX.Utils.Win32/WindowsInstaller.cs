using System;
using System.IO;
using Microsoft.Win32;

namespace PELDEBEX.Utils.Win32
{
    public class WindowsInstaller
    {
        /// <summary>
        /// The folder of a Windows service's executable, from its ImagePath in the registry; null
        /// when the service is not installed.
        /// </summary>
        public string GetWindowsServicePath(string serviceName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
            {
                string imagePath = key?.GetValue("ImagePath") as string;
                if (imagePath == null)
                    return null;
                imagePath = Environment.ExpandEnvironmentVariables(imagePath);
                if (imagePath.StartsWith("\""))
                    imagePath = imagePath.Substring(1, imagePath.IndexOf('"', 1) - 1);
                return Path.GetDirectoryName(imagePath);
            }
        }
    }
}
