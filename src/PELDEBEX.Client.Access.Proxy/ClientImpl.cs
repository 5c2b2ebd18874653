using System;
using System.IO;
using System.Net;
using System.Text;
using PELDEBEX.Client.Global;

namespace PELDEBEX.Client.Access.Proxy
{
    /// <summary>
    /// HTTP to a connection's server address and HTTP port: https unless the connection allows
    /// plain http, through its proxy when it names one.
    /// </summary>
    internal class ClientImpl : IClientImpl
    {
        private readonly Connection m_connection;

        public ClientImpl(Connection connection)
        {
            m_connection = connection;
            AutoUpdateDB = new AutoUpdateService(this);
        }

        public AutoUpdateService AutoUpdateDB { get; }

        /// <summary>GET, or POST of the form when one is given; a refusal throws with the server's text.</summary>
        internal HttpWebResponse Send(string path, string form = null)
        {
            Connection c = m_connection;
            var request = (HttpWebRequest)WebRequest.Create(string.Format("{0}://{1}:{2}/{3}",
                c.Unsafe ? "http" : "https", c.ServerIP, c.ServerPortHttp, path));
            request.Proxy = c.UseProxy ? new WebProxy(c.ProxyServerIP, int.Parse(c.ProxyServerPort)) : null;
            if (form != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(form);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                using (var reader = new StreamReader(e.Response.GetResponseStream()))
                    throw new Exception(reader.ReadToEnd());
            }
        }

        internal string SendText(string path, string form = null)
        {
            using (HttpWebResponse response = Send(path, form))
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
