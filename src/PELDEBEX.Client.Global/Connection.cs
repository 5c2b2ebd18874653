namespace PELDEBEX.Client.Global
{
    /// <summary>
    /// A saved server connection. Equals(object) is left as reference equality: the connection
    /// editors use it to find an entry itself, and Equals(Connection) to find a duplicate server.
    /// </summary>
    public class Connection
    {
        public Connection()
        {
        }

        public Connection(string label, string username, string password, string serverIP, string serverPortTcp,
            string serverPortHttp, bool unsafeMode, bool useProxy, string proxyServerIP, string proxyServerPort)
        {
            Label = label;
            Username = username;
            Password = password;
            ServerIP = serverIP;
            ServerPortTcp = serverPortTcp;
            ServerPortHttp = serverPortHttp;
            Unsafe = unsafeMode;
            UseProxy = useProxy;
            ProxyServerIP = proxyServerIP;
            ProxyServerPort = proxyServerPort;
        }

        public string Label { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string ServerIP { get; set; }
        public string ServerPortTcp { get; set; }
        public string ServerPortHttp { get; set; }
        /// <summary>Plain http instead of https.</summary>
        public bool Unsafe { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyServerIP { get; set; }
        public string ProxyServerPort { get; set; }
        public bool IfDefault { get; set; }

        /// <summary>The same server: address and both ports.</summary>
        public bool Equals(Connection other)
        {
            return other != null && ServerIP == other.ServerIP && ServerPortTcp == other.ServerPortTcp &&
                   ServerPortHttp == other.ServerPortHttp;
        }

        public override string ToString()
        {
            return Label;
        }
    }
}
