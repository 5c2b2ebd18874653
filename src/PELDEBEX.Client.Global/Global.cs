using System.IO;

namespace PELDEBEX.Client.Global
{
    /// <summary>
    /// The client's shared state: the signed-in licence, the connection in use and where the
    /// program's assemblies lie.
    /// </summary>
    public static class Global
    {
        /// <summary>Set by a successful sign-in; null before.</summary>
        public static ClientLicense ClientUserLicense { get; set; }

        public static Connection CurrentConnection { get; set; }

        public static string DllPath => Path.GetDirectoryName(typeof(Global).Assembly.Location);
    }

    /// <summary>The licence the server grants a signed-in user.</summary>
    public class ClientLicense
    {
        public string Organization { get; set; }
        public bool IsTrial { get; set; }
        public int ExpireDays { get; set; }
    }
}
