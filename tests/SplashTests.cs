using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Language;
using Xunit;

namespace PELDEBEX.Client.Login.Startup.Tests
{
    public class SplashTests : TestBase
    {
        private static Form Open(string splash)
        {
            var form = (Form)Activator.CreateInstance(typeof(frmLogin).Assembly.GetType("PELDEBEX.Client.Login.Startup." + splash));
            form.Show();
            return form;
        }

        /// <summary>Lets the forms work until the condition holds, for at most ten seconds.</summary>
        private static void Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Theory]
        [InlineData("FrmStartup", "SetStatusMsg", "labelControlStatus")]
        [InlineData("frmStartup", "setStatusMsg", "m_lblStatus")]
        [InlineData("FrmClose", "SetStatusMsg", "lbl_msg")]
        [InlineData("frmClose", "setStatusMsg", "m_lblStatus")]
        public void AStatusMessageSentFromAnotherThreadShows(string splash, string setter, string label)
        {
            using (Form form = Open(splash))
            {
                var worker = new Thread(() => Call(form, setter, "Loading modules..."));
                worker.Start();
                Until(() => !worker.IsAlive && Field<Label>(form, label).Text == "Loading modules...");

                Assert.Equal("Loading modules...", Field<Label>(form, label).Text);
            }
        }

        [Theory]
        [InlineData("FrmStartup", "labelControlVersion")]
        [InlineData("FrmClose", "Lbl_selrozo")]
        [InlineData("frmClose", "m_lblLicensedTo")]
        public void AnotherLanguageReTextsAnOpenSplash(string splash, string label)
        {
            string file = Path.Combine(Bin, "Languages", "Test.txt");
            File.WriteAllLines(file, new[] { "Version=Ausgabe", "760=Ausgabe", "Common.Label.LicensedTo=Ausgabe" });
            try
            {
                using (Form form = Open(splash))
                {
                    LanguageService.Language = "Test";

                    Assert.Equal("Ausgabe", Field<Label>(form, label).Text);
                }
            }
            finally
            {
                LanguageService.Language = "English";
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData("FrmStartup", "SOLSingleWinUI")]
        [InlineData("frmStartup", "ConsoleViewer.Modules.frmConsoleViewer")]
        public void CtrlF12OpensTheModuleOnItsOwnThreadOnceUntilItCloses(string splash, string moduleName)
        {
            ModuleInfo module = ModuleInfoCollection.InstanceOf()[moduleName];
            using (Form form = Open(splash))
            {
                var press = new KeyEventArgs(Keys.Control | Keys.F12);
                Call(form, "OnKeyDown", press);
                var window = (Form)module[0];
                Until(() => window.InvokeRequired);

                Assert.True(window.InvokeRequired);
                Assert.Equal(ApartmentState.STA, window.Invoke(new Func<ApartmentState>(() => Thread.CurrentThread.GetApartmentState())));
                // The second press with the cross-thread check that .NET makes under a debugger; the
                // module's thread waits meanwhile, as under Mono it would trip over the check itself.
                using (var holding = new ManualResetEvent(false))
                using (var held = new ManualResetEvent(false))
                {
                    window.BeginInvoke(new Action(() =>
                    {
                        holding.Set();
                        held.WaitOne();
                    }));
                    holding.WaitOne();
                    Control.CheckForIllegalCrossThreadCalls = true;
                    try
                    {
                        Call(form, "OnKeyDown", press);
                    }
                    finally
                    {
                        Control.CheckForIllegalCrossThreadCalls = false;
                        held.Set();
                    }
                }
                Assert.Equal(1, module.NumItems);
                Assert.Same(window, module[0]);

                window.Invoke(new Action(window.Close));
                Until(() => module.NumItems == 0);
                Assert.Equal(0, module.NumItems);

                Call(form, "OnKeyDown", press);
                Assert.NotSame(window, module[0]);
                ((Form)module[0]).Invoke(new Action(((Form)module[0]).Close));
                Until(() => module.NumItems == 0);
            }
        }

        [Fact]
        public void FrmCloseShowsTheDealerLogoInGrey()
        {
            using (var logo = new Bitmap(4, 4))
            {
                logo.SetPixel(0, 0, Color.FromArgb(200, 100, 50));
                logo.Save(Constants.DealerLogoFile, ImageFormat.Png);
            }
            try
            {
                using (Form form = Open("FrmClose"))
                {
                    var shown = (Bitmap)Field<PictureBox>(form, "pictureBoxLogo").Image;

                    Assert.Equal(4, shown.Width);
                    Assert.Equal(Color.FromArgb(124, 124, 124).ToArgb(), shown.GetPixel(0, 0).ToArgb());
                }
            }
            finally
            {
                File.Delete(Constants.DealerLogoFile);
            }
        }
    }
}
