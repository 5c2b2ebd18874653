using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Global;
using Xunit;

namespace PELDEBEX.Client.Login.Startup.Tests
{
    public class SignInTests : TestBase
    {
        /// <summary>Signs in as the sign-in dialog does, with its saved default connection; returns the dialogs it showed.</summary>
        private static string SignIn(frmLogin login)
        {
            login.Show();
            return string.Join(" | ", Answering(DialogResult.Cancel, login.LoginUser));
        }

        [Fact]
        public void AWrongPasswordIsRefusedWithTheServersTextAndTheDialogStaysUsable()
        {
            int port = FreePort();
            var server = StartServer(port);
            Connection connection = StandInConnection(port);
            connection.Password = "wrong";
            SaveAndRestart(connection);
            using (var login = new frmLogin())
            {
                string shown = SignIn(login);
                server.Stop();

                Assert.Equal("MessageBoxForm: Sign In Failed: The e-mail address or the password is wrong.", shown);
                Assert.True(login.Enabled);
                Assert.Equal(DialogResult.None, login.DialogResult);
            }
        }

        [Fact]
        public void TheRightPairEndsInTheExpiredReminderAndCancel()
        {
            int port = FreePort();
            var server = StartServer(port);
            SaveAndRestart(StandInConnection(port));
            using (var login = new frmLogin())
            {
                string shown = SignIn(login);
                server.Stop();

                Assert.StartsWith("frmTrialReminder", shown);
                Assert.Equal("Your licence has expired.", Field<Control>(frmTrialReminder.InstanceOf(TrialNotificationUsage.Expired), "m_lblMessage").Text);
                Assert.Equal(DialogResult.Cancel, login.DialogResult);
                Assert.Null(Global.Global.ClientUserLicense);
            }
        }

        [Fact]
        public void WithNoDefaultConnectionTheChosenOneIsSignedInWithAndBecomesTheDefault()
        {
            Connection connection = StandInConnection(FreePort());
            connection.IfDefault = false;
            SaveAndRestart(connection);
            using (var login = new frmLogin())
            {
                Connection chosen = ClientRegistry.Connections[0];
                Field<ComboBoxEdit>(login, "m_cboConnections").SelectedItem = chosen;
                string shown = SignIn(login);

                Assert.StartsWith("MessageBoxForm: Sign In Failed: ", shown);
                Assert.True(chosen.IfDefault);
            }
        }

        [Theory]
        [InlineData(false, "ConnectFailure")]
        [InlineData(true, "SecureChannelFailure")]
        public void AServerThatCannotBeReachedOverItsSchemeGivesTheFailureMessage(bool serverRuns, string failure)
        {
            int port = FreePort();
            var server = serverRuns ? StartServer(port) : null;
            Connection connection = StandInConnection(port);
            connection.Unsafe = false;
            SaveAndRestart(connection);
            using (var login = new frmLogin())
            {
                string shown = SignIn(login);
                server?.Stop();

                Assert.StartsWith("MessageBoxForm: Sign In Failed: ", shown);
                Assert.Contains(failure, shown);
                Assert.True(login.Enabled);
            }
        }
    }
}
