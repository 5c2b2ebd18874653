/*
 * Shows a splash form during client start-up. The constructor fills the license and version
 * labels, loads an optional dealer logo and icon, and then the Load event starts a progress bar.
 * Code on other threads reports progress through setStatusMsg, which moves the label update onto
 * the form's UI thread. Ctrl+F12 either brings an open console viewer module to the front or
 * launches one on its own STA thread with its own message loop. A lock and a ManualResetEvent
 * coordinate the key handler with the console form's Load and Closing handlers.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using log4net;

#pragma warning disable 1591


namespace PELDEBEX.Client.Login.Startup
{
    /// <summary>
    /// Summary description for Startup.
    /// </summary>
    public partial class frmStartup : System.Windows.Forms.Form
    {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static string	m_name;
		/// <summary>
		/// Serializes the Ctrl+F12 handler with the console form's Closing handler, so the launch
		/// check and the reset of m_frmConsole never interleave.
		/// </summary>
		private object m_lockConsole = new object();

		public frmStartup()
		{
            // m_name is static, so each new instance overwrites it with the runtime type name.
            m_name = GetType().Name;

			InitializeComponent();
            // InitControls must follow InitializeComponent because it writes to the labels and
            // picture box created there.
            InitControls();
            InitEvents();
		}
        private void InitControls()
        {
            this.SuspendLayout();

            /////////////////////////////////////////////////////////////////////////////
            // Program Information

            if (Global.Global.ClientUserLicense == null)
            {
                // With no license, the designer's placeholder texts are blanked rather than shown.
                m_lblCompanyName.Text = "";
                m_lblProductName.Text = "";
            }
            else
            {
                m_lblCompanyName.Text = Global.Global.ClientUserLicense.Organization;
                // Builds the localized product name, then the major version, the build number in
                // parentheses and, after three spaces, the build date.
                m_lblProductName.Text = string.Format ("{0} {1} (Build {2})   {3}",
                    LanguageService.GetString ("ProductName"),
                    Global.Version.MajorVersion,
                    Global.Version.BuildVersion,
                    Global.Version.BuildDate);
            }

            LoadDealerLogo();

            this.ResumeLayout(true);


            // Client.ico is looked for beside the entry assembly; if it is absent, the designer's
            // embedded icon stays.
            string strFile = string.Format("{0}{1}Client.ico", Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), Path.DirectorySeparatorChar);
            if (System.IO.File.Exists(strFile))
                this.Icon = new Icon(strFile);

            // setStatusMsg hands this field to BeginInvoke, so it has to be assigned before any
            // call from a background thread.
            m_setStatusMsgDlg = new SetStatusMsgDlg(setStatusMsgInvoke);
        }
        private void InitEvents()
        {
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmStartup_KeyDown);
            Load += frmStartup_Load;
        }

	    private void frmStartup_Load(object sender, EventArgs e)
	    {
            // Starts the bar's automatic advance once the form loads, giving 20 seconds as the
            // expected duration.
            m_progressBarControl.AutoProgressExpectedSeconds = 20;
            m_progressBarControl.AutoProgressStart();
	    }

        private void LoadDealerLogo()
        {
            // Returns early when no dealer logo file is present in DllPath; else the file found
            // there is loaded.
            string[] strLogo = Directory.GetFiles(Global.Global.DllPath, Constants.DealerLogoFile);
            // The constant is used as a search pattern, so several files may match; only the first
            // is used.
            if (strLogo.Length == 0)
                return;

            try
            {
                string strImagePath = strLogo[0];
                Bitmap imgDealerLogo = new Bitmap(strImagePath);
                m_picDealerLogo.Image = imgDealerLogo;
                m_picDealerLogo.BringToFront();
            }
            catch (Exception ex)
            {
                // A file that cannot be read as an image is logged, and the designer's default
                // dealer image remains.
                m_logger.Error(ex);
            }

        }

        private SetStatusMsgDlg m_setStatusMsgDlg;
        private delegate void SetStatusMsgDlg(string msg);
        /// <summary>
        /// Callable from any thread; off the UI thread it posts the update with BeginInvoke and
        /// returns without waiting for it.
        /// </summary>
        public void setStatusMsg(string msg)
        {
            if (InvokeRequired)
                BeginInvoke(m_setStatusMsgDlg, new object[] { msg });
            else
                setStatusMsgInvoke(msg);
        }

        private void setStatusMsgInvoke(string msg)
        {
            m_lblStatus.Text = msg;
            Invalidate();
        }

	    private void frmStartup_KeyDown(object sender, KeyEventArgs e)
		{
			// Only Ctrl+F12 passes both checks; any other key returns before the lock is taken.
			if (e.KeyCode != Keys.F12)
				return;

			if (e.Control == false)
				return;		

			bool	bLock	= false;

			try
			{
				// bLock becomes true only once the lock is held, so the finally block releases
				// only a lock that was acquired.
				Monitor.Enter(this.m_lockConsole, ref bLock);

				//Called whenever someone presses Ctrl + F12
				if (ModuleInfoCollection.InstanceOf()["ConsoleViewer.Modules.frmConsoleViewer"].NumItems > 0)
				{
                    //If console viewer already open, just give it focus, on the console's own thread.
					Form frm = (Form) ModuleInfoCollection.InstanceOf()["ConsoleViewer.Modules.frmConsoleViewer"][0];
					
                    frm.BeginInvoke(new MethodInvoker(delegate
                    {
                        if (frm.WindowState == FormWindowState.Minimized)
                            frm.WindowState = FormWindowState.Normal;

                        frm.BringToFront();
                    }));
				}
				else
				{
                    // Start the launch of console viewer on a different thread, an STA one as
                    // Windows Forms needs. The event is reset first so an early Load is not lost.
                    Thread console = new Thread(launchConsoleViewer) { 
                        Name = "Console Viewer",
                        IsBackground = true 
                    };
                    console.SetApartmentState(ApartmentState.STA);
                    m_mreConsole.Reset();
                    console.Start();

                    // Blocks the UI thread until the console's Load sets the event or ten seconds
                    // pass; on timeout it carries on silently, and the reset readies the event for
                    // the next launch.
                    m_mreConsole.WaitOne(10000, false);
                    m_mreConsole.Reset();
				}
			}
			finally
			{
                if (bLock)
				    Monitor.Exit(this.m_lockConsole);
			}
		}

        private Form m_frmConsole = null;
        /// <summary>
        /// Starts unsignaled; only the console form's Load handler sets it.
        /// </summary>
        private ManualResetEvent m_mreConsole = new ManualResetEvent(false);

        private void launchConsoleViewer()
        {
            // Runs on the console thread, so the form is created on that thread and belongs to it.
            m_frmConsole = (Form) (ModuleInfoCollection.InstanceOf()["ConsoleViewer.Modules.frmConsoleViewer"].CreateModule(true));
            m_frmConsole.Closing += new System.ComponentModel.CancelEventHandler(m_frmConsole_Closing);
            m_frmConsole.Load += new EventHandler(m_frmConsole_Load);
            // Blocks this thread for the console form's lifetime as its message loop; the thread
            // ends once the form closes.
            Application.Run(m_frmConsole);
        }
        
        private void m_frmConsole_Closing(object sender, CancelEventArgs e)
        {
            bool bLock = false;

            try
            {
                Monitor.Enter(this.m_lockConsole, ref bLock);
                // The handlers are detached and the reference is cleared, so the closed form is no
                // longer reachable through this splash form.
                m_frmConsole.Load -= new EventHandler(m_frmConsole_Load);
                m_frmConsole.Closing -= new System.ComponentModel.CancelEventHandler(this.m_frmConsole_Closing);
                m_frmConsole = null;
            }
            finally
            {
                if (bLock)
                    Monitor.Exit(this.m_lockConsole);
            }
        }

        private void m_frmConsole_Load(object sender, EventArgs e)
        {
            // Wakes the key handler that is waiting in WaitOne.
            m_mreConsole.Set();
        }
	}
}

#pragma warning restore 1591
