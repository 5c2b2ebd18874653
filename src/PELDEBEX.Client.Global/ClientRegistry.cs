/*
 * Keeps the saved connections in memory, loading them from the current user's registry on first
 * read. SaveConnections writes them back by deleting the key and creating one value per
 * connection. Each value is named after its array position and holds eleven ';'-separated fields
 * in constructor order, followed by IfDefault.
 */
using System;
using System.Linq;
using Microsoft.Win32;

namespace PELDEBEX.Client.Global
{
    /// <summary>
    /// The saved connections, kept in the current user's registry: one value per connection, its
    /// fields joined by ';'.
    /// </summary>
    public static class ClientRegistry
    {
        private const string m_keyName = @"Software\PELDEBEX\Client\Connections";

        private static Connection[] m_connections;

        /// <summary>Loaded from the registry on first use.</summary>
        public static Connection[] Connections
        {
            get { return m_connections ?? (m_connections = LoadConnections()); }
            set { m_connections = value; }
        }

        public static void SaveConnections()
        {
            // Passing false means a missing key raises no error, for example on the first save.
            Registry.CurrentUser.DeleteSubKeyTree(m_keyName, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_keyName))
            {
                for (int i = 0; i < Connections.Length; i++)
                {
                    Connection c = Connections[i];
                    // D3 pads index 7 to "007", so the name sort in LoadConnections gives back the
                    // saved order for up to 1000 entries.
                    key.SetValue(i.ToString("D3"), string.Join(";", c.Label, c.Username, c.Password, c.ServerIP,
                        c.ServerPortTcp, c.ServerPortHttp, c.Unsafe, c.UseProxy, c.ProxyServerIP, c.ProxyServerPort,
                        c.IfDefault));
                }
            }
        }

        private static Connection[] LoadConnections()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_keyName))
            {
                // No key yet means there are no saved connections.
                if (key == null)
                    return new Connection[0];
                return key.GetValueNames().OrderBy(name => name).Select(name =>
                {
                    string[] f = ((string)key.GetValue(name)).Split(';');
                    // bool.Parse reads the "True" and "False" that string.Join wrote for the bool
                    // fields.
                    return new Connection(f[0], f[1], f[2], f[3], f[4], f[5], bool.Parse(f[6]), bool.Parse(f[7]), f[8], f[9])
                    {
                        IfDefault = bool.Parse(f[10])
                    };
                }).ToArray();
            }
        }
    }
}
