using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Win32;
using PELDEBEX.Client.Global;
using Xunit;

namespace PELDEBEX.Client.Login.Startup.Tests
{
    public class ConnectionEditorTests : TestBase
    {
        /// <summary>Either connection editor, open, with the names of its controls.</summary>
        private class Editor : IDisposable
        {
            private readonly Form m_form;
            private readonly string[] m_names;

            public Editor(string kind)
            {
                m_form = kind == "frmConnection" ? (Form)new frmConnection() : new FrmConnection();
                m_names = kind == "frmConnection"
                    ? new[] { "m_lvwConnections", "m_cmdAdd", "m_cmdOK", "m_txtLabel", "m_txtServerIP", "m_txtServerPortTcp", "m_txtServerPortHttp", "m_txtUsername", "m_cmdRemove" }
                    : new[] { "m_lstConnections", "cmdNew", "cmdOk", "m_txtLabel", "m_txtIPAddress", "m_txtPortTcp", "m_txtPortHttp", "m_txtUsername", "cmdDelete" };
                m_form.Show();
            }

            public ListView List => Field<ListView>(m_form, m_names[0]);
            public void Add() => Field<SimpleButton>(m_form, m_names[1]).PerformClick();
            public void Ok() => Field<SimpleButton>(m_form, m_names[2]).PerformClick();
            public void Remove() => Field<SimpleButton>(m_form, m_names[8]).PerformClick();
            public DialogResult Result => m_form.DialogResult;
            public TextEdit Label => Field<TextEdit>(m_form, m_names[3]);
            public TextEdit Server => Field<TextEdit>(m_form, m_names[4]);
            public TextEdit Tcp => Field<TextEdit>(m_form, m_names[5]);
            public TextEdit Http => Field<TextEdit>(m_form, m_names[6]);
            public TextEdit User => Field<TextEdit>(m_form, m_names[7]);
            public Connection Selected => (Connection)List.SelectedItems[0].Tag;

            public void Select(string label) => List.Items.Cast<ListViewItem>().First(i => i.Text == label).Selected = true;

            public void Dispose() => m_form.Dispose();
        }

        private static Connection Entry(string label, string server, string tcp, string http) =>
            new Connection(label, "user", "", server, tcp, http, true, false, "", "");

        [Theory]
        [InlineData("frmConnection")]
        [InlineData("FrmConnection")]
        public void AddedAndEditedConnectionsAreSavedWithTheSelectedOneAsDefault(string kind)
        {
            SaveAndRestart(StandInConnection(8443, "Office"));
            using (var editor = new Editor(kind))
            {
                editor.User.Text = "boss@example.com";
                editor.Add();
                editor.Label.Text = "Lab";
                editor.Server.Text = "lab.example";
                editor.Tcp.Text = "1";
                editor.Http.Text = "2";
                editor.Ok();
            }
            SaveAndRestart(ClientRegistry.Connections);

            Connection[] saved = ClientRegistry.Connections;
            Assert.Equal(new[] { "Lab", "Office" }, saved.Select(c => c.Label).OrderBy(l => l));
            Connection lab = saved.Single(c => c.Label == "Lab");
            Assert.Equal(new[] { "lab.example", "1", "2" }, new[] { lab.ServerIP, lab.ServerPortTcp, lab.ServerPortHttp });
            Assert.True(lab.IfDefault);
            Assert.Equal("boss@example.com", saved.Single(c => c.Label == "Office").Username);
            Assert.False(saved.Single(c => c.Label == "Office").IfDefault);
        }

        [Theory]
        [InlineData("frmConnection")]
        [InlineData("FrmConnection")]
        public void EntriesWithoutLabelAddressOrPortsAndLaterDuplicatesAreLeftOut(string kind)
        {
            SaveAndRestart(Entry("", "a.example", "1", "2"), Entry("NoServer", "", "1", "2"), Entry("NoPorts", "c.example", "", ""),
                Entry("HttpOnly", "d.example", "", "2"), Entry("A", "e.example", "1", "2"), Entry("B", "e.example", "1", "2"),
                Entry("C", "e.example", "1", "3"));
            using (var editor = new Editor(kind))
                editor.Ok();
            SaveAndRestart(ClientRegistry.Connections);

            Assert.Equal(new[] { "A", "C", "HttpOnly" }, ClientRegistry.Connections.Select(c => c.Label).OrderBy(l => l));
        }

        [Theory]
        [InlineData("frmConnection")]
        [InlineData("FrmConnection")]
        public void RemovingTheOnlyConnectionLeavesNoneSaved(string kind)
        {
            SaveAndRestart(StandInConnection(8443, "Office"));
            using (var editor = new Editor(kind))
            {
                Answering(DialogResult.Yes, editor.Remove);
                editor.Ok();
                Assert.Equal(DialogResult.OK, editor.Result);
            }
            SaveAndRestart(ClientRegistry.Connections);

            Assert.Empty(ClientRegistry.Connections);
        }

        [Theory]
        [InlineData("frmConnection", "Illegal Character")]
        [InlineData("FrmConnection", "Connection Label")]
        public void ASemicolonInALabelIsRefusedWithAWarning(string kind, string caption)
        {
            SaveAndRestart(StandInConnection(8443, "Office"));
            using (var editor = new Editor(kind))
            {
                string warning = Answering(DialogResult.OK, () => editor.Label.Text = "Off;ice").Single();

                Assert.Equal("MessageBoxForm: " + caption + ": A label may not contain the character ';'.", warning);
                Assert.Equal("Office", editor.Label.Text);
                Assert.Equal("Office", editor.Selected.Label);
            }
        }

        [Theory]
        [InlineData("frmConnection", "InfoFlo Server", "Port.txt", "8082", "8443")]
        [InlineData("FrmConnection", "ClientServer", "altova.dat", "5016", "80")]
        public void ANewConnectionTakesItsPortsFromTheServicesPortFileElseTheDefaults(string kind, string service, string file, string tcp, string http)
        {
            SaveAndRestart();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, file), "6000" + Environment.NewLine + "6001");
            try
            {
                using (var editor = new Editor(kind))
                {
                    editor.Add();
                    Assert.Equal(new[] { tcp, http }, new[] { editor.Selected.ServerPortTcp, editor.Selected.ServerPortHttp });

                    RegisterService(service, folder);
                    editor.Add();
                    Assert.Equal(new[] { "6000", "6001" }, new[] { editor.Selected.ServerPortTcp, editor.Selected.ServerPortHttp });
                }
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SYSTEM\CurrentControlSet\Services\" + service, false);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void FrmConnectionNamesEachBoxByTheLabelBesideIt()
        {
            using (var editor = new FrmConnection())
            {
                string LabelBeside(string box)
                {
                    var edit = Field<TextEdit>(editor, box);
                    return edit.Parent.Controls.OfType<LabelControl>().Single(l => Math.Abs(l.Top - edit.Top) < 5).Text;
                }

                Assert.Equal(new[] { "Username:", "Password:", "TCP Port:", "HTTP Port:" },
                    new[] { "m_txtUsername", "m_txtPassword", "m_txtPortTcp", "m_txtPortHttp" }.Select(LabelBeside));
            }
        }
    }
}
