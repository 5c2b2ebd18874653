/*
 * Checks the trial-reminder settings and window. The config section handler is fed hand-built XML,
 * both numeric and unusable, to check parsing and its fallback values. The shared instance is read
 * from the program's config, which the base class installs. The reminder form is then built for
 * each usage with a 12-day trial licence and driven through its two buttons.
 */
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Global;
using Xunit;

namespace PELDEBEX.Client.Login.Startup.Tests
{
    public class TrialTests : TestBase
    {
        [Theory]
        [InlineData("14", "5", 14, 5)]
        [InlineData("two weeks", "", 30, 60)]
        public void TheTrialSectionGivesBothNumbersOrFallsBackTo30DaysAnd60Minutes(string days, string minutes, int expectedDays, int expectedMinutes)
        {
            var xml = new XmlDocument();
            // The attribute values are pasted in as given. The second case has a non-number and an
            // empty value, so both settings must fall back.
            xml.LoadXml("<PELDEBEX.Notifications.Trial DaysToStartNotify=\"" + days + "\" MinutesToNotify=\"" + minutes + "\" />");

            // The handler takes the standard parent, context and section arguments; only the
            // section element is supplied.
            var trial = (TrialNotification)new TrialNotificationHandler().Create(null, null, xml.DocumentElement);

            Assert.Equal(new[] { expectedDays, expectedMinutes }, new[] { trial.DaysToStartNotify, trial.MinutesToNotify });
        }

        [Fact]
        public void TheTrialSettingsComeFromTheProgramsConfig()
        {
            // These values come from the program's config file, which the base class's static
            // constructor puts in place of the runner's.
            Assert.Equal(new[] { 30, 60 }, new[] { TrialNotification.Instance.DaysToStartNotify, TrialNotification.Instance.MinutesToNotify });
        }

        [Theory]
        [InlineData(TrialNotificationUsage.OnLogin, "Your trial period will expire in 12 day(s).", "Continue")]
        [InlineData(TrialNotificationUsage.OnLogout, "Your trial period will expire in 12 day(s).", "Close")]
        [InlineData(TrialNotificationUsage.Expired, "Your licence has expired.", "Close")]
        public void TheReminderTellsTheDaysLeftOrThatTheLicenceHasExpiredAndItsButtonsCloseIt(TrialNotificationUsage usage, string message, string dismiss)
        {
            // A trial licence with 12 days left produces the day count in the expected messages.
            Global.Global.ClientUserLicense = new ClientLicense { Organization = "Example Org", IsTrial = true, ExpireDays = 12 };
            try
            {
                // The usage decides the message and the dismiss button's caption: Continue only on
                // login.
                frmTrialReminder reminder = frmTrialReminder.InstanceOf(usage);

                Assert.Equal(message, Field<LabelControl>(reminder, "m_lblMessage").Text);
                Assert.Equal(dismiss, Field<SimpleButton>(reminder, "m_cmdDismiss").Text);
                // Buy closes the dialog with OK and dismiss with Cancel, whatever the dismiss
                // caption says.
                Assert.Equal(DialogResult.OK, Click(reminder, "m_cmdBuy"));
                Assert.Equal(DialogResult.Cancel, Click(reminder, "m_cmdDismiss"));
            }
            finally
            {
                // Cleared so that later tests run without a licence.
                Global.Global.ClientUserLicense = null;
            }
        }

        /// <summary>
        /// Shows the reminder modally and clicks the named button from inside its message loop. The
        /// timer stops itself first, so it clicks only once. ShowDialog then returns the result the
        /// click set.
        /// </summary>
        private static DialogResult Click(frmTrialReminder reminder, string button)
        {
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (o, e) =>
                {
                    timer.Stop();
                    Field<SimpleButton>(reminder, button).PerformClick();
                };
                timer.Start();
                return reminder.ShowDialog();
            }
        }
    }
}
