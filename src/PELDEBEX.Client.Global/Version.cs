/*
 * Gives the installed client's version from its assembly version and its build date from the
 * assembly file's last write time. VersionInfo pairs Product with the full version and leaves
 * Package null.
 */
using System.IO;
using System.Reflection;
using PELDEBEX.Library.Version;

namespace PELDEBEX.Client.Global
{
    /// <summary>The installed client's version, read from the program's assembly.</summary>
    public static class Version
    {
        public const string Product = "PELDEBEX Client";

        private static readonly Assembly m_assembly = typeof(Version).Assembly;

        public static string MajorVersion => m_assembly.GetName().Version.ToString(2);

        public static string BuildVersion => m_assembly.GetName().Version.ToString();

        public static string BuildDate => File.GetLastWriteTime(m_assembly.Location).ToShortDateString();

        public static VersionInfo VersionInfo => new VersionInfo { Product = Product, Version = BuildVersion };
    }
}
