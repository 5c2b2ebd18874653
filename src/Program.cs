using System;
using System.Configuration;
using System.Windows.Forms;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Login.Startup
{
    internal static class Program
    {
        /// <summary>
        /// The startup splash while the saved connections load, the sign-in dialog, and the
        /// closing splash while the program ends.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            LanguageService.Language = ConfigurationManager.AppSettings["Language"];
            Application.EnableVisualStyles();

            frmLogin login;
            using (var startup = new FrmStartup())
            {
                startup.Show();
                startup.SetStatusMsg(LanguageService.GetString("Progress.Loading.Connections"));
                Application.DoEvents();
                login = new frmLogin();
            }

            if (login.ShowDialog() == DialogResult.OK)
            {
                // The client's own main window, not part of the sign-in front, runs here.
                ClientLicense licence = Global.Global.ClientUserLicense;
                if (licence.IsTrial && licence.ExpireDays <= TrialNotification.Instance.DaysToStartNotify &&
                    frmTrialReminder.InstanceOf(TrialNotificationUsage.OnLogout).ShowDialog() == DialogResult.OK)
                    Login.redirectToStore();
            }
            login.Dispose();

            using (var close = new FrmClose())
            {
                close.Show();
                close.SetStatusMsg(LanguageService.GetString("Progress.Closing.1"));
                Application.DoEvents();
                log4net.LogManager.Shutdown();
            }
        }
    }
}
