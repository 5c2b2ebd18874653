/*
 * Checks the startup program's sign-in, saved connections and language strings. The first two
 * tests save connections through the base class's save-and-restart helper, so they are read back
 * as after a restart. The first then runs the program's entry point and answers each modal dialog
 * with Cancel. The second reads the registry's connections back field by field. The third looks
 * strings up by key, by numeric id and with arguments.
 */
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using Xunit;

namespace PELDEBEX.Client.Login.Startup.Tests
{
    public class StartTests : TestBase
    {
        [Fact]
        public void TheProgramSignsInWithTheSavedConnectionsAndEndsOnCancel()
        {
            // Only StandInConnection sets IfDefault, so "Office" is the default and should be the
            // one the dialog selects, not "Home".
            SaveAndRestart(StandInConnection(1, "Office"), new Connection("Home", "me", "", "localhost", "1", "2", false, false, "", ""));
            string shown = null;

            // Main is invoked by reflection with no arguments. The look callback records the
            // caption and selected connection before Answering closes the dialog with Cancel.
            Answering(DialogResult.Cancel, () => typeof(frmLogin).Assembly.EntryPoint.Invoke(null, null),
                form => shown = form.Text + " / " + ((frmLogin)form).SelectedConnection);

            Assert.Equal("Client Login / Office", shown);
            // Cancelling must end the program with no form left open.
            Assert.Empty(Application.OpenForms.Cast<Form>());
        }

        [Fact]
        public void SavedConnectionsSurviveARestart()
        {
            // Every field differs from its default, so a round trip that dropped any field would
            // fail the check below.
            var home = new Connection("Home", "me@example.com", "pw", "home.example", "5016", "80", true, true, "proxy", "3128");
            SaveAndRestart(StandInConnection(8443), home);

            Connection[] loaded = ClientRegistry.Connections;

            Assert.Equal(new[] { "Stand-in", "Home" }, loaded.Select(c => c.Label));
            Connection again = loaded[1];
            Assert.Equal(new object[] { "me@example.com", "pw", "home.example", "5016", "80", true, true, "proxy", "3128", false },
                new object[] { again.Username, again.Password, again.ServerIP, again.ServerPortTcp, again.ServerPortHttp,
                    again.Unsafe, again.UseProxy, again.ProxyServerIP, again.ProxyServerPort, again.IfDefault });
            Assert.True(loaded[0].IfDefault);
        }

        [Fact]
        public void StringsAreLookedUpByKeyAndIdWithArgumentsAndAMissingKeyIsItself()
        {
            Assert.Equal("Remove Connection", LanguageService.GetString("Form.Login.Startup.frmConnection.Remove.Title"));
            // The extra arguments fill a placeholder in the message, giving the quoted connection
            // name.
            Assert.Equal("Do you want to delete the connection 'Home'?", LanguageService.GetString("login_delete_confirm", "connection", "Home"));
            Assert.Equal("Closing...", LanguageService.GetString(761));
            // A key with no string comes back unchanged.
            Assert.Equal("No.Such.Key", LanguageService.GetString("No.Such.Key"));
        }
    }
}
