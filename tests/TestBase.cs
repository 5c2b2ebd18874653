using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Server.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELDEBEX.Client.Login.Startup.Tests
{
    /// <summary>
    /// Runs the tests with the program's own config file, in English, and gives them the
    /// server stand-in, dialog answers and a look at the forms' controls.
    /// </summary>
    public abstract class TestBase
    {
        protected static readonly string Bin = Path.GetDirectoryName(typeof(TestBase).Assembly.Location);

        static TestBase()
        {
            // The runner reads its own config file; the program's takes its place (Mono's setup object).
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(AppDomain.CurrentDomain);
            setup.ConfigurationFile = Path.Combine(Bin, "PELDEBEX.Client.Login.Startup.exe.config");
            // Mono's X input method crashes now and then when two threads run windows.
            Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
            LanguageService.Language = "English";
        }

        /// <summary>Saves the connections as the connection editors do and forgets them, as a restart would.</summary>
        protected static void SaveAndRestart(params Connection[] connections)
        {
            ClientRegistry.Connections = connections;
            ClientRegistry.SaveConnections();
            typeof(ClientRegistry).GetField("m_connections", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        protected static Connection StandInConnection(int port, string label = "Stand-in")
        {
            return new Connection(label, "user@example.com", "secret", "127.0.0.1", "8082", port.ToString(), true, false, "", "")
            {
                IfDefault = true
            };
        }

        internal static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected static StandInServer StartServer(int port, string updates = null)
        {
            var server = new StandInServer("127.0.0.1", port, updates);
            server.Start();
            return server;
        }

        /// <summary>
        /// Runs the action while every modal dialog that opens on this thread is looked at, then
        /// closed with the answer; returns "type: caption: message" of each.
        /// </summary>
        protected static List<string> Answering(DialogResult answer, Action action, Action<Form> look = null)
        {
            var seen = new List<Form>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (o, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !f.InvokeRequired && !seen.Contains(f)).ToList())
                    {
                        seen.Add(form);
                        look?.Invoke(form);
                        form.DialogResult = answer;
                    }
                };
                timer.Start();
                action();
            }
            // Mono's message box keeps its text in a field of its own.
            return seen.Select(f => f.GetType().Name + ": " + f.Text + ": " +
                                    f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f)).ToList();
        }

        protected static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        protected static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public)
                .Invoke(target, args);
        }

        /// <summary>A Windows service whose executable lies in the folder, as the installer registers it.</summary>
        protected static void RegisterService(string name, string folder)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + name))
                key.SetValue("ImagePath", "\"" + Path.Combine(folder, "service.exe") + "\" -service");
        }
    }
}
