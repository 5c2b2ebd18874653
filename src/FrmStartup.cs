/*
 * A borderless splash form shows licence, version and status text over a logo, with a progress bar
 * set to fill over an expected 20 seconds. The constructor builds the designer controls, then
 * fills them from the client licence and language strings, loads an optional dealer logo and icon,
 * and wires key, load and language-change handlers. Other threads report progress through
 * SetStatusMsg, which passes the text to the form's own thread. Control+F12 opens a
 * single-instance module on a separate STA thread and waits for that module's Load to signal a
 * shared event.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.ControlLibrary;

namespace PELDEBEX.Client.Login.Startup
{
    /// <summary>
    /// Summary description for FrmStartup.
    /// </summary>
    public class FrmStartup : Form
    {
        /// <summary>
        /// Logger for this class; used when the dealer logo file cannot be read.
        /// </summary>
        private static readonly ILogger logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private DevExpress.XtraEditors.LabelControl labelControlUser;
		private DevExpress.XtraEditors.LabelControl labelControlVersion;
		private DevExpress.XtraEditors.LabelControl labelControlStatus;
		private DevExpress.XtraEditors.LabelControl labelControlCompanyName;
		private System.ComponentModel.IContainer components; // Required designer variable.
		private System.Windows.Forms.PictureBox pictureBoxPELDEBEXLogo;
        private ProgressBarControlCustom progressBarControlCustom;
        /// <summary>
        /// The cached instance is what SetStatusMsg hands to BeginInvoke; it is assigned at the end
        /// of SetInterfaceComponents, so it exists once the constructor returns.
        /// </summary>
        private delegate void StatusTextSetter(string msg);
        private StatusTextSetter setStatusHandler;
  		/// <summary>
  		/// Module form running on its own thread; set by CreateSingleInstanceThread and cleared
  		/// under singleInstanceLock when it closes.
  		/// </summary>
  		private Form			singleInstanceModule = null;
		private object			singleInstanceLock = new object();
		/// <summary>
		/// Starts unsignalled; the module's Load sets it to release the key handler's wait.
		/// </summary>
		private ManualResetEvent singleInstanceGrabbedEvent = new ManualResetEvent(false);
		public FrmStartup()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because it writes into the controls that call
			// creates.
			SetInterfaceComponents();
			SetEventHandlers();
		}

        /// <summary>
        /// Sets up the licence, version, logo and icon shown on our interface components
        /// </summary>
        private void SetInterfaceComponents()
        {
            this.SuspendLayout();

            // Resource icon by default; replaced further down if a dealer icon file exists.
            this.Icon = Client.Login.Startup.Properties.Resources.Client;

            // Without a licence both labels are blanked instead of keeping the designer's
            // placeholder text.
            if (PELDEBEX.Client.Global.Global.ClientUserLicense != null)
            {
                this.labelControlCompanyName.Text = Client.Global.Global.ClientUserLicense.Organization;
                // The StartupCopyInfo string is formatted with the StartupCopyInfoSubst string,
                // major version, build version and build date.
                this.labelControlUser.Text = PELDEBEX.Client.Language.LanguageService.GetString("StartupCopyInfo", PELDEBEX.Client.Language.LanguageService.GetString("StartupCopyInfoSubst"),
                                                                Global.Version.MajorVersion, Global.Version.BuildVersion, Global.Version.BuildDate);
            }
            else
            {
				this.labelControlCompanyName.Text = "";
                this.labelControlUser.Text = "";
            }

            DisplayDealerLogo();
            // Also replaces the status label's designer text "Loading..." with the localized
            // Copying string.
            SetLanguageText();

            this.ResumeLayout(true);

            // Put the dealer icon up there if present
            string iconPath = System.String.Format(@"{0}{1}..\Config\Icons\Icon.ico"
                , System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location),
                System.IO.Path.DirectorySeparatorChar);

            if (System.IO.File.Exists(iconPath))
            {
                this.Icon = new System.Drawing.Icon(iconPath);
            }

            // Define delegate
            this.setStatusHandler = new StatusTextSetter(UpdateStatusMsgText);
        }

        /// <summary>
        /// Sets our event handlers
        /// </summary>
        private void SetEventHandlers()
        {
			this.KeyDown += new KeyEventHandler(this.FrmStartup_KeyDown);
			this.Load += new EventHandler(this.FrmStartup_Load);

			LanguageService.LanguageChanged += LanguageService_LanguageChanged;
		}

		private void FrmStartup_Load(object sender, EventArgs e)
		{
			// Same 20 seconds as the designer value; the bar animates from timing, not from real
			// progress.
			progressBarControlCustom.AutoProgressExpectedSeconds = 20;
			progressBarControlCustom.AutoProgressStart();
		}

		/// <summary>
		/// Displays the dealer logo if present; creates image from file
		/// </summary>
		private void DisplayDealerLogo()
        {
			// A missing file returns quietly; a file that fails to load is logged and the designer
			// logo stays.
			if (!System.IO.File.Exists(Constants.DealerLogoFile))
			{
				return;
			}

			try
			{
				this.pictureBoxPELDEBEXLogo.Image = new System.Drawing.Bitmap(Constants.DealerLogoFile);
			}
			catch (Exception e)
			{
				logger.LogError(e, "Unable to get dealer logo");
			}
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
			if( disposing )
			{
				// LanguageService is static, so unsubscribing stops it from holding and calling
				// this disposed form.
				LanguageService.LanguageChanged -= LanguageService_LanguageChanged;
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Interface for setting the status message on this Startup form.  
		/// Shown when we are initializing the different modules at startup
		/// </summary>
		public void SetStatusMsg(string msg)
		{
			// BeginInvoke does not wait, so a worker thread reporting progress is never blocked by
			// the UI thread.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(this.setStatusHandler, new object[] { msg });
			}
			else
			{
				UpdateStatusMsgText(msg);
			}
		}

		/// <summary>
		/// Handler function for SetStatusMessage delegate
		/// </summary>
		private void UpdateStatusMsgText(string str)
		{
			this.labelControlStatus.Text = str;
			this.Invalidate();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmStartup));
			this.labelControlStatus = new DevExpress.XtraEditors.LabelControl();
			this.labelControlCompanyName = new DevExpress.XtraEditors.LabelControl();
			this.labelControlUser = new DevExpress.XtraEditors.LabelControl();
			this.labelControlVersion = new DevExpress.XtraEditors.LabelControl();
			this.pictureBoxPELDEBEXLogo = new System.Windows.Forms.PictureBox();
			this.progressBarControlCustom = new ProgressBarControlCustom();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPELDEBEXLogo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.progressBarControlCustom.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControlStatus
			// 
			this.labelControlStatus.Appearance.BackColor = System.Drawing.Color.White;
			this.labelControlStatus.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelControlStatus.Location = new System.Drawing.Point(16, 292);
			this.labelControlStatus.Name = "sectionStatus";
			this.labelControlStatus.Size = new System.Drawing.Size(49, 13);
			this.labelControlStatus.TabIndex = 1;
			this.labelControlStatus.Text = "Loading...";
			// 
			// labelControlCompanyName
			// 
			this.labelControlCompanyName.Appearance.BackColor = System.Drawing.Color.White;
			this.labelControlCompanyName.Appearance.Font = new System.Drawing.Font("Tahoma", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelControlCompanyName.Location = new System.Drawing.Point(12, 46);
			this.labelControlCompanyName.Name = "sectionCompanyName";
			this.labelControlCompanyName.Size = new System.Drawing.Size(74, 11);
			this.labelControlCompanyName.TabIndex = 2;
			this.labelControlCompanyName.Text = "Company Name";
			// 
			// labelControlUser
			// 
			this.labelControlUser.Appearance.BackColor = System.Drawing.Color.White;
			this.labelControlUser.Appearance.Font = new System.Drawing.Font("Tahoma", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelControlUser.Location = new System.Drawing.Point(12, 58);
			this.labelControlUser.Name = "sectionUser";
			this.labelControlUser.Size = new System.Drawing.Size(115, 11);
			this.labelControlUser.TabIndex = 3;
			this.labelControlUser.Text = "Company Person Name";
			// 
			// labelControlVersion
			// 
			this.labelControlVersion.Appearance.BackColor = System.Drawing.Color.White;
			this.labelControlVersion.Appearance.Font = new System.Drawing.Font("Tahoma", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelControlVersion.Location = new System.Drawing.Point(12, 18);
			this.labelControlVersion.Name = "sectionVersion";
			this.labelControlVersion.Size = new System.Drawing.Size(54, 12);
			this.labelControlVersion.TabIndex = 7;
			this.labelControlVersion.Text = "Version ##";
			// 
			// pictureBoxPELDEBEXLogo
			// 
			this.pictureBoxPELDEBEXLogo.BackColor = System.Drawing.Color.White;
			this.pictureBoxPELDEBEXLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPELDEBEXLogo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxPELDEBEXLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPELDEBEXLogo.Image")));
			this.pictureBoxPELDEBEXLogo.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxPELDEBEXLogo.Name = "pictureBoxPELDEBEXLogo";
			this.pictureBoxPELDEBEXLogo.Size = new System.Drawing.Size(487, 325);
			this.pictureBoxPELDEBEXLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxPELDEBEXLogo.TabIndex = 0;
			this.pictureBoxPELDEBEXLogo.TabStop = false;
			// 
			// progressBarControlCustom
			// 
			this.progressBarControlCustom.AutoProgressExpectedSeconds = 20D;
			this.progressBarControlCustom.Location = new System.Drawing.Point(14, 310);
			this.progressBarControlCustom.Name = "progressBarControlCustom";
			this.progressBarControlCustom.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
			this.progressBarControlCustom.Properties.Appearance.ForeColor = System.Drawing.Color.Black;
			this.progressBarControlCustom.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.progressBarControlCustom.Properties.EndColor = System.Drawing.Color.Black;
			this.progressBarControlCustom.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.progressBarControlCustom.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
			this.progressBarControlCustom.Properties.StartColor = System.Drawing.Color.Black;
			this.progressBarControlCustom.Size = new System.Drawing.Size(458, 1);
			this.progressBarControlCustom.TabIndex = 10;
			// 
			// FrmStartup
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(487, 325);
			this.Controls.Add(this.progressBarControlCustom);
			this.Controls.Add(this.labelControlVersion);
			this.Controls.Add(this.labelControlUser);
			this.Controls.Add(this.labelControlCompanyName);
			this.Controls.Add(this.labelControlStatus);
			this.Controls.Add(this.pictureBoxPELDEBEXLogo);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FrmStartup";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Client Splash";
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPELDEBEXLogo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.progressBarControlCustom.Properties)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Ignores every key except F12 pressed with Control.
		/// </summary>
		private void FrmStartup_KeyDown(object sender, KeyEventArgs e)
		{
			// Control-F12 grabs single instance module
			if (e.KeyCode != Keys.F12 || !e.Control)
				return;

			lock (this.singleInstanceLock)
			{ 
				// If the module already has an instance, that window is raised instead of creating
				// a second one.
				if ((ModuleInfoCollection.InstanceOf()["SOLSingleWinUI"].NumItems != 0))
				{
					Form f = (Form)ModuleInfoCollection.InstanceOf()["SOLSingleWinUI"][0];
					// The window belongs to the module's thread, so it is restored and raised there.
					f.BeginInvoke(new MethodInvoker(delegate
					{
						if (f.WindowState == FormWindowState.Minimized) 
							f.WindowState = FormWindowState.Normal;
						f.BringToFront();
					}));
					return;
				}
				// WinForms windows need an STA thread; IsBackground keeps it from holding the
				// process open.
				Thread thread = new Thread(new ThreadStart(CreateSingleInstanceThread));
				thread.SetApartmentState(System.Threading.ApartmentState.STA);
				thread.Name = "CreateSingleInstanceThread";
				thread.IsBackground = true;
				// Reset before the thread starts, so a Load that signals early is not lost; the
				// reset after the wait clears any late signal.
				this.singleInstanceGrabbedEvent.Reset();
				thread.Start();
				// Blocks this form's thread, while holding the lock, for at most 10000 ms; the
				// result is not checked, so a timeout returns just as a signal does.
				this.singleInstanceGrabbedEvent.WaitOne(10000, false);
				this.singleInstanceGrabbedEvent.Reset(); 
			}
		}

		private void CreateSingleInstanceThread()
		{
			// Application.Run pumps this thread's messages until the module form closes, then the
			// thread ends.
			this.singleInstanceModule = (Form)ModuleInfoCollection.InstanceOf()["SOLSingleWinUI"].CreateModule(true);
			this.singleInstanceModule.Closing += new System.ComponentModel.CancelEventHandler(this.singleInstanceModule_Closing);
			this.singleInstanceModule.Load +=new EventHandler(singleInstanceModule_Load);
			System.Windows.Forms.Application.Run(this.singleInstanceModule);
		}

		/// <summary>
		/// Runs on the module's thread; takes the same lock as the key handler before detaching
		/// both handlers and clearing the field.
		/// </summary>
		private void singleInstanceModule_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			lock (this.singleInstanceLock)
			{
				this.singleInstanceModule.Load -= new EventHandler(singleInstanceModule_Load);
				this.singleInstanceModule.Closing -= new System.ComponentModel.CancelEventHandler(this.singleInstanceModule_Closing);
				this.singleInstanceModule = null;
			}
		}
		private void singleInstanceModule_Load(object sender, EventArgs e)
		{
			this.singleInstanceGrabbedEvent.Set();
		}

		/// <summary>
		/// The event may arrive on any thread; BeginInvoke moves the relabelling onto the form's
		/// thread.
		/// </summary>
		private void LanguageService_LanguageChanged(object sender, string newLangID)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(SetLanguageText));
				return;
			}

			SetLanguageText();
		}

        /// <summary>
        /// Sets the text for this forms based on the current language
        /// </summary>
        private void SetLanguageText()
        {
            this.Text = PELDEBEX.Client.Language.LanguageService.GetString("MainFormMenuSystem");	// Client Splash
            this.labelControlVersion.Text = PELDEBEX.Client.Language.LanguageService.GetString("Version");
            this.labelControlStatus.Text = PELDEBEX.Client.Language.LanguageService.GetString("Copying");
        }
    }
}
