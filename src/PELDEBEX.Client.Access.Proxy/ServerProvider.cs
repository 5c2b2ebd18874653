using System;
using PELDEBEX.Client.Global;

namespace PELDEBEX.Client.Access.Proxy
{
    /// <summary>Signs the user in to the server of the current connection.</summary>
    public class ServerProvider
    {
        /// <summary>The server's refusal text for an expired licence.</summary>
        public const string ExpiredLicence = "The licence has expired.";

        public static ServerProvider Instance { get; } = new ServerProvider();

        /// <summary>The server of the current connection.</summary>
        public static IClientImpl Server => new ClientImpl(Global.Global.CurrentConnection);

        /// <summary>
        /// Sends the current connection's user and password; the licence the server grants becomes
        /// the client's. A refusal throws with the server's text.
        /// </summary>
        public void login()
        {
            Connection connection = Global.Global.CurrentConnection;
            string[] licence = ((ClientImpl)Server).SendText("login",
                "user=" + Uri.EscapeDataString(connection.Username) + "&password=" + Uri.EscapeDataString(connection.Password)).Split('\n');
            Global.Global.ClientUserLicense = new ClientLicense
            {
                Organization = licence[0],
                IsTrial = bool.Parse(licence[1]),
                ExpireDays = int.Parse(licence[2])
            };
        }
    }
}
