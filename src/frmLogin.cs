/*
 * Presents a sign-in dialog where the user picks a saved connection, enters an email address and
 * password, and signs in on a background thread. InitControls fills the connection list from
 * ClientRegistry, and m_ifLoading keeps the selection handler quiet until the list is built. After
 * that the handler runs once to fill the credential fields. The Sign In click saves the entered
 * credentials, disables the form and starts a thread running LoginUser(). That thread reads the
 * controls through Invoke, logs in through ServerProvider, checks for client updates and hands the
 * result back to LoginResult on the form's thread. While the thread runs, m_ifLoggingIn blocks
 * closing, and DisplayMessageBox marshals any message box it raises.
 */
#region Using Directives

using System;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using PELDEBEX.Library.FormLibrary;
using DevExpress.XtraEditors;
using DevExpress.Utils;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.Version;

#endregion

namespace PELDEBEX.Client.Login.Startup
{
	/// <summary>
	/// Logging in the user
	/// </summary>
	public class frmLogin : XtraForm
	{
		/// <summary>
		/// Signature for handing the login outcome from the login thread to LoginResult on the
		/// form's thread through Invoke.
		/// </summary>
		private delegate void LoginResultDlg(bool ifSuccessful);
		/// <summary>
		/// Matches DisplayMessageBoxInvoke, so a message box requested from the login thread can be
		/// passed to Control.Invoke.
		/// </summary>
		private delegate DialogResult DisplayMessageBoxDlg(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon);
		private static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private DevExpress.XtraEditors.LabelControl m_lblEmailAddress;
		private DevExpress.XtraEditors.LabelControl m_lblPassword;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraEditors.ComboBoxEdit m_cboConnections;
		private DevExpress.XtraEditors.TextEdit m_txtEmailAddress;
		private DevExpress.XtraEditors.TextEdit m_txtPassword;
		private DevExpress.XtraEditors.LabelControl m_lblConnections;
		private DevExpress.XtraEditors.SimpleButton m_cmdSignIn;
		private DevExpress.XtraEditors.SimpleButton m_cmdCancel;
		private DevExpress.LookAndFeel.DefaultLookAndFeel m_defaultLookAndFeel;
		private DevExpress.XtraEditors.LabelControl m_lblInfo2;
		private DevExpress.XtraEditors.HyperLinkEdit m_cmdConfig;
		private DevExpress.Utils.DefaultToolTipController m_defaultToolTipController;
		private DevExpress.XtraEditors.CheckEdit m_chkRememberPassword;

		private IClientImpl m_server = null;
		/// <summary>
		/// While true, m_cboConnections_SelectedIndexChanged returns at once, so refilling the list
		/// in InitControls does not rewrite the credential fields for each item added.
		/// </summary>
		private bool m_ifLoading = false; // A flag to determine if the data is being loaded
		/// <summary>
		/// Set by the Sign In click before the login thread starts and cleared in LoginResult;
		/// while true, frmLogin_Closing cancels every close, including Escape through CancelButton.
		/// </summary>
		private bool m_ifLoggingIn = false;
		/// <summary>
		/// The connection flagged IfDefault when the list was last loaded, or null if none was; if
		/// several are flagged, the last one wins. LoginUser compares the chosen label with it.
		/// </summary>
		private Connection m_defaultConnection = null;
		private LoginResultDlg m_loginResult = null;
		/// <summary>
		/// Set when login fails with the expired-licence message; LoginResult then closes the form
		/// with Cancel instead of letting the user retry.
		/// </summary>
		private bool m_isLicenseExpired = false;
		private DisplayMessageBoxDlg m_displayMessageBoxDlg = null;

		private delegate void ChangeUILanguageDlg();



		#region Constructors and Destructors

		/// <summary>
		/// Constructor
		/// </summary>
		public frmLogin()
		{
			// Controls must exist before InitControls fills them. Events are hooked only
			// afterwards, so selecting the default item during construction does not run the
			// handler.
			InitializeComponent();
			InitControls();
			InitEvents();
		}

		/// <summary>
		/// Initialize the controls
		/// </summary>
		private void InitControls()
		{
			// Set the icon
            // if client.ico file is in application folder, use it as the icon
            string iconFilePath = string.Format("{0}{1}Client.ico", Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), Path.DirectorySeparatorChar);
            // A Client.ico beside the entry assembly replaces the designer icon; only an
            // UnauthorizedAccessException is caught and logged, which leaves the designer icon in
            // place.
            if (File.Exists(iconFilePath))
            {
                try
                {
                    this.Icon = new Icon(iconFilePath);
                }
                catch (System.UnauthorizedAccessException ex)
                {
                    m_logger.Error(ex);
                }
            }
			// Load the connections
			m_ifLoading = true;
			// Everything is reset before refilling because InitControls runs again whenever the
			// connection setup dialog returns OK.
			m_chkRememberPassword.Checked = false;
			m_cboConnections.EditValue = null;
			m_cboConnections.SelectedItem = null;
			m_cboConnections.Properties.Items.Clear();
			foreach (Connection connection in ClientRegistry.Connections)
			{
				m_cboConnections.Properties.Items.Add(connection);
				if (connection.IfDefault)
				{
					m_cboConnections.SelectedItem = connection;
					m_defaultConnection = connection;
				}
			}
			m_ifLoading = false;
			// The handler is run by hand once loading ends, so the email, password and remember
			// fields match the default connection, or are cleared and disabled when none is
			// default.
			m_cboConnections_SelectedIndexChanged(this, null);
			// With no saved connections, the combo and its label are disabled.
			m_lblConnections.Enabled = m_cboConnections.Enabled = !(m_cboConnections.Properties.Items.Count == 0);

            ChangeUILanguage();
		}
		/// <summary>
		/// Initialize the events
		/// </summary>
		private void InitEvents()
		{
			this.m_cboConnections.SelectedIndexChanged += new System.EventHandler(this.m_cboConnections_SelectedIndexChanged);
			this.m_cmdSignIn.Click += new System.EventHandler(this.m_cmdSignIn_Click);
			this.m_cmdCancel.Click += new System.EventHandler(this.m_cmdCancel_Click);
			this.m_cmdConfig.Click += new System.EventHandler(this.m_cmdConfig_Click);

			this.Activated += new System.EventHandler(frmLogin_Activated);
			this.Closing += new CancelEventHandler(frmLogin_Closing);
			LanguageService.OnLanguageChanged += new LanguageChangedDlg(LanguageService_OnLanguageChanged);
		}

		/// <summary>
		/// Disposing
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removing a new delegate works because delegate equality compares target and
				// method. Dropping the static subscription stops the service from calling a
				// disposed form.
				LanguageService.OnLanguageChanged -= new LanguageChangedDlg(LanguageService_OnLanguageChanged);
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Login functions
		/// <summary>
		/// Login the user
		/// </summary>
		public void LoginUser()
		{
			// Runs on the background "Login" thread started by m_cmdSignIn_Click.
			Connection connection = null;
			string emailAddress = null, password = null;
			// The controls are read on the form's own thread; this method runs on the login thread.
			this.Invoke(new MethodInvoker(delegate
			{
				connection = (Connection)m_cboConnections.SelectedItem;
				emailAddress = m_txtEmailAddress.Text.Trim();
				password = m_txtPassword.Text.Trim();
			}));
			// The server call runs here, off the form's thread, so the disabled form keeps
			// repainting during the login.
			bool succ = LoginUser(connection, emailAddress, password);
			if (m_loginResult == null) m_loginResult = new LoginResultDlg(LoginResult);
			// Invoke blocks this thread until LoginResult has finished on the form's thread.
			this.Invoke(m_loginResult, new object[] { succ });
			
		}
		/// <summary>
		/// Login result process
		/// </summary>
		/// <param name="ifSuccessful"></param>
		private void LoginResult(bool ifSuccessful)
		{
			// Cleared before Close so that frmLogin_Closing does not cancel the close below.
			m_ifLoggingIn = false;
			if (ifSuccessful)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				if (m_isLicenseExpired)
                {
                    // close login form anyway
                    this.DialogResult = DialogResult.Cancel;
                    this.Close();
                }
                else
                {

                    // On an ordinary failure the email text is selected and the form, disabled by
                    // the Sign In click, is enabled again for a retry.
                    m_txtEmailAddress.Focus();
                    m_txtEmailAddress.SelectionStart = 0;
                    m_txtEmailAddress.SelectionLength = m_txtEmailAddress.Text.Length;
                    this.Enabled = true;
                }
			}
		}
		/// <summary>
		/// Login the user
		/// </summary>
		/// <param name="connection"></param>
		/// <param name="emailAddress"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public bool LoginUser(Connection connection, string emailAddress, string password)
		{
			// Set the current connection
			Global.Global.CurrentConnection = connection;
			Global.Global.CurrentConnection.Username = emailAddress.ToLower();
			Global.Global.CurrentConnection.Password = password;
			// If the chosen label differs from the default loaded earlier (or none was loaded), it
			// becomes the only default and is saved, so the next start selects it. Labels serve as
			// the identity of connections.
			if (Global.Global.CurrentConnection.Label != m_defaultConnection?.Label)
			{
				foreach (Connection c in ClientRegistry.Connections)
				{
					c.IfDefault = c.Label == Global.Global.CurrentConnection.Label;
				}
				ClientRegistry.SaveConnections();
			}
			// Attempt to login
			try
			{

				// login() reports failure by throwing; an exception message equal to
				// ServerProvider.ExpiredLicence marks an expired licence.
				ServerProvider.Instance.login();

                // A trial reminder appears when the days left are at or below the threshold, e.g.
                // threshold 7 with ExpireDays 5 shows it and 10 does not. An OK result opens the
                // store.
                int DaysToStartNotify = TrialNotification.Instance.DaysToStartNotify;
                if (Global.Global.ClientUserLicense.IsTrial &&
                    Global.Global.ClientUserLicense.ExpireDays <= DaysToStartNotify)
                {
                    var trialReminderForm = frmTrialReminder.InstanceOf(TrialNotificationUsage.OnLogin);
                    var dialogResult = trialReminderForm.ShowDialog();
                    if (dialogResult == DialogResult.OK)
                    {
                        Login.redirectToStore();
                    }
                }
			}
			catch (Exception ex)
			{
                m_logger.Error(ex);

                if (ex.Message == ServerProvider.ExpiredLicence)
                {
                    m_isLicenseExpired = true;
                    var trialReminderForm = frmTrialReminder.InstanceOf(TrialNotificationUsage.Expired);
                    var dialogResult = trialReminderForm.ShowDialog();
                    if (dialogResult == DialogResult.OK)
                    {
                        Login.redirectToStore();
                    }
                }
                else
                {
                    string messageTitle = LanguageService.GetString("Form.Main.Shell.frmMain.Dialog.FailedLogin.Title");
                    DisplayMessageBox(ex.Message, messageTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

				// LoginResult then uses m_isLicenseExpired to choose between closing and retrying.
				return false;
			}
			// CheckForUpdates reads AutoUpdateDB from m_server, so this must be set first.
			m_server = ServerProvider.Server;

			// Errors thrown by the update check are only logged, and the login still counts as
			// successful. If the check returns false, the user is asked whether to go on, and No
			// exits the application.
			try 
			{
				if(!this.CheckForUpdates())
				{
					string message =LanguageService.GetString("Form.Login.Startup.frmLogin.Message1");
					string title = LanguageService.GetString("Form.Login.Startup.frmLogin.UpdateFailedCaption");

					DialogResult res = DisplayMessageBox(message, title, MessageBoxButtons.YesNo ,MessageBoxIcon.Hand);
					if(res == DialogResult.No)
						Application.Exit();
				}
			}
			catch (Exception ex)
			{
				m_logger.Error("Error on check client update",ex);
			}
			// Return success
			return true;
		}

		private bool CheckForUpdates()
		{
			// Without local version info, no check is made, and the check counts as successful.
			if (Global.Version.VersionInfo == null)
				return true;

			VersionInfo version = m_server.AutoUpdateDB.CheckVersionInfo(Global.Version.VersionInfo);
			// A null reply means the server offers no newer version.
			if (version == null)
			{
				return true;
			}

			string msg = String.Format(LanguageService.GetString("Form.Login.Startup.frmLogin.UpdateNotifyMessage"), version.Product, version.Version);
			string caption = LanguageService.GetString("Form.Login.Startup.frmLogin.UpdateNotifyCaption");

			DisplayMessageBox(msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

			IDownloader serverloader = new ServerDownloader();
			// Both downloaders test their speed for this version and the faster one is used; a
			// tie, e.g. 300 against 300, goes to the server downloader.
			int serverSpeed = serverloader.TestSpeed(version);
			IDownloader webloader = new WebDownloader();
			int webSpeed = webloader.TestSpeed(version);
			m_logger.DebugFormat("webserver download speed: {0}  jalnelix server download speed: {1}", webSpeed, serverSpeed);

			DownloadPackage download;
			if (webSpeed > serverSpeed)
			{
				download = new DownloadPackage(webloader);
			}
			else
			{
				download = new DownloadPackage(serverloader);
			}

			string directory;
			try
			{
				// A failing download returns false, so LoginUser offers to exit.
				directory = download.Run(version, true, false, this);
			}
			catch (Exception ex)
			{
				m_logger.Error(ex);
				return false;
			}

			// An empty or missing download directory means nothing to install, which counts as
			// success.
			if ((string.IsNullOrEmpty(directory)) || (!Directory.Exists(directory)))
				return true;

			try
			{
				// The installer is expected at Packages\DotNetSetup.exe under the download
				// directory and is started with the argument "auto". Application.Exit follows
				// whether or not Start reported a new process.
				string filename = Path.Combine(directory, @"Packages\DotNetSetup.exe");
				using (Process p = new Process())
				{
					p.StartInfo = new ProcessStartInfo(filename, "auto");
					if (!p.Start())
					{
						string text = String.Format(LanguageService.GetString("Form.Login.Startup.frmLogin.Message2"), version.Product);
						string title = LanguageService.GetString("Form.Login.Startup.frmLogin.UpdateFailedCaption");

						DisplayMessageBox(text, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
					}
				}
				Application.Exit();
			}
			catch (Exception ex)
			{
				// Any failure to start the installer, e.g. a missing file, shows the
				// install-failed message and returns false.
				m_logger.Error(ex);
				string text = LanguageService.GetString("Form.Login.Startup.frmLogin.InstallFailedMessage");
				string title = LanguageService.GetString("Form.Login.Startup.frmLogin.InstallFailedCaption");

				DisplayMessageBox(text, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return false;
			}
			return true;
		}

        public DialogResult DisplayMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // True on the login thread. Invoke then waits until the user closes the box and
            // returns its result as object, hence the cast.
            if (this.InvokeRequired)
            {
                if (m_displayMessageBoxDlg == null)
                    m_displayMessageBoxDlg = new DisplayMessageBoxDlg(DisplayMessageBoxInvoke);
                return (DialogResult)this.Invoke(m_displayMessageBoxDlg, new object[] { message, title, buttons, icon });
            }
            else
                return DisplayMessageBoxInvoke(message, title, buttons, icon);
        }

        private DialogResult DisplayMessageBoxInvoke(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // The form is passed as owner so the box is modal to it.
            return PELDEBEXMessageBox.Show(this, message, title, buttons, icon);
        }

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Designer layout; InitControls may later replace the icon, and ChangeUILanguage the
		/// texts, when the language service is enabled.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLogin));
            this.m_lblEmailAddress = new DevExpress.XtraEditors.LabelControl();
            this.m_lblPassword = new DevExpress.XtraEditors.LabelControl();
            this.m_cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdSignIn = new DevExpress.XtraEditors.SimpleButton();
            this.m_lblConnections = new DevExpress.XtraEditors.LabelControl();
            this.m_txtPassword = new DevExpress.XtraEditors.TextEdit();
            this.m_txtEmailAddress = new DevExpress.XtraEditors.TextEdit();
            this.m_cboConnections = new DevExpress.XtraEditors.ComboBoxEdit();
            this.m_lblInfo2 = new DevExpress.XtraEditors.LabelControl();
            this.m_cmdConfig = new DevExpress.XtraEditors.HyperLinkEdit();
            this.m_defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.m_defaultToolTipController = new DevExpress.Utils.DefaultToolTipController(this.components);
            this.m_chkRememberPassword = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtEmailAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboConnections.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmdConfig.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkRememberPassword.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblEmailAddress
            // 
            this.m_lblEmailAddress.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_lblEmailAddress.Appearance.Options.UseFont = true;
            this.m_lblEmailAddress.Appearance.Options.UseTextOptions = true;
            this.m_lblEmailAddress.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lblEmailAddress.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblEmailAddress.Location = new System.Drawing.Point(23, 131);
            this.m_lblEmailAddress.Name = "m_lblEmailAddress";
            this.m_lblEmailAddress.Size = new System.Drawing.Size(120, 14);
            this.m_lblEmailAddress.TabIndex = 5;
            this.m_lblEmailAddress.Text = "&Email address:";
            // 
            // m_lblPassword
            // 
            this.m_lblPassword.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_lblPassword.Appearance.Options.UseFont = true;
            this.m_lblPassword.Appearance.Options.UseTextOptions = true;
            this.m_lblPassword.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lblPassword.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblPassword.Location = new System.Drawing.Point(23, 158);
            this.m_lblPassword.Name = "m_lblPassword";
            this.m_lblPassword.Size = new System.Drawing.Size(120, 14);
            this.m_lblPassword.TabIndex = 7;
            this.m_lblPassword.Text = "Pass&word:";
            // 
            // m_cmdCancel
            // 
            this.m_cmdCancel.Appearance.BackColor = System.Drawing.Color.White;
            this.m_cmdCancel.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_cmdCancel.Appearance.Options.UseBackColor = true;
            this.m_cmdCancel.Appearance.Options.UseFont = true;
            this.m_cmdCancel.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.m_cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cmdCancel.Location = new System.Drawing.Point(204, 221);
            this.m_cmdCancel.Name = "m_cmdCancel";
            this.m_cmdCancel.Size = new System.Drawing.Size(107, 28);
            this.m_cmdCancel.TabIndex = 11;
            this.m_cmdCancel.Text = "&Cancel";
            // 
            // m_cmdSignIn
            // 
            this.m_cmdSignIn.Appearance.BackColor = System.Drawing.Color.White;
            this.m_cmdSignIn.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_cmdSignIn.Appearance.Options.UseBackColor = true;
            this.m_cmdSignIn.Appearance.Options.UseFont = true;
            this.m_cmdSignIn.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.m_cmdSignIn.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdSignIn.Image")));
            this.m_cmdSignIn.Location = new System.Drawing.Point(83, 221);
            this.m_cmdSignIn.Name = "m_cmdSignIn";
            this.m_cmdSignIn.Size = new System.Drawing.Size(107, 28);
            this.m_cmdSignIn.TabIndex = 10;
            this.m_cmdSignIn.Text = "&Sign In";
            // 
            // m_lblConnections
            // 
            this.m_lblConnections.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_lblConnections.Appearance.Options.UseFont = true;
            this.m_lblConnections.Appearance.Options.UseTextOptions = true;
            this.m_lblConnections.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_lblConnections.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblConnections.Location = new System.Drawing.Point(23, 79);
            this.m_lblConnections.Name = "m_lblConnections";
            this.m_lblConnections.Size = new System.Drawing.Size(120, 14);
            this.m_lblConnections.TabIndex = 3;
            this.m_lblConnections.Text = "&Connection:";
            // 
            // m_txtPassword
            // 
            this.m_txtPassword.EditValue = "";
            this.m_txtPassword.Location = new System.Drawing.Point(152, 155);
            this.m_txtPassword.Name = "m_txtPassword";
            this.m_txtPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_txtPassword.Properties.Appearance.Options.UseFont = true;
            this.m_txtPassword.Properties.PasswordChar = '*';
            this.m_txtPassword.Size = new System.Drawing.Size(175, 21);
            this.m_txtPassword.TabIndex = 8;
            // 
            // m_txtEmailAddress
            // 
            this.m_txtEmailAddress.EditValue = "";
            this.m_txtEmailAddress.Location = new System.Drawing.Point(152, 128);
            this.m_txtEmailAddress.Name = "m_txtEmailAddress";
            this.m_txtEmailAddress.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_txtEmailAddress.Properties.Appearance.Options.UseFont = true;
            this.m_txtEmailAddress.Size = new System.Drawing.Size(175, 21);
            this.m_txtEmailAddress.TabIndex = 6;
            // 
            // m_cboConnections
            // 
            this.m_cboConnections.EditValue = "";
            this.m_cboConnections.Location = new System.Drawing.Point(152, 76);
            this.m_cboConnections.Name = "m_cboConnections";
            this.m_cboConnections.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_cboConnections.Properties.Appearance.Options.UseFont = true;
            this.m_cboConnections.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.m_cboConnections.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.m_cboConnections.Size = new System.Drawing.Size(175, 21);
            this.m_cboConnections.TabIndex = 4;
            // 
            // m_lblInfo2
            // 
            this.m_lblInfo2.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_lblInfo2.Appearance.Options.UseFont = true;
            this.m_lblInfo2.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblInfo2.Location = new System.Drawing.Point(47, 37);
            this.m_lblInfo2.Name = "m_lblInfo2";
            this.m_lblInfo2.Size = new System.Drawing.Size(280, 14);
            this.m_lblInfo2.TabIndex = 0;
            this.m_lblInfo2.Text = "Please choose a connection from the following list.";
            // 
            // m_cmdConfig
            // 
            this.m_cmdConfig.EditValue = "set up connections...";
            this.m_cmdConfig.Location = new System.Drawing.Point(152, 98);
            this.m_cmdConfig.Name = "m_cmdConfig";
            this.m_cmdConfig.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_cmdConfig.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline);
            this.m_cmdConfig.Properties.Appearance.Options.UseBackColor = true;
            this.m_cmdConfig.Properties.Appearance.Options.UseFont = true;
            this.m_cmdConfig.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_cmdConfig.Properties.ReadOnly = true;
            this.m_cmdConfig.Size = new System.Drawing.Size(175, 19);
            this.m_cmdConfig.TabIndex = 2;
            // 
            // m_defaultLookAndFeel
            // 
            this.m_defaultLookAndFeel.LookAndFeel.SkinName = "Black";
            // 
            // m_chkRememberPassword
            // 
            this.m_chkRememberPassword.Location = new System.Drawing.Point(152, 182);
            this.m_chkRememberPassword.Name = "m_chkRememberPassword";
            this.m_chkRememberPassword.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.m_chkRememberPassword.Properties.Appearance.Options.UseFont = true;
            this.m_chkRememberPassword.Properties.Caption = "Remember password";
            this.m_chkRememberPassword.Size = new System.Drawing.Size(175, 19);
            this.m_chkRememberPassword.TabIndex = 9;
            // 
            // frmLogin
            // 
            this.AcceptButton = this.m_cmdSignIn;
            this.m_defaultToolTipController.SetAllowHtmlText(this, DevExpress.Utils.DefaultBoolean.True);
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F);
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.m_cmdCancel;
            this.ClientSize = new System.Drawing.Size(394, 274);
            this.Controls.Add(this.m_chkRememberPassword);
            this.Controls.Add(this.m_lblInfo2);
            this.Controls.Add(this.m_txtPassword);
            this.Controls.Add(this.m_lblConnections);
            this.Controls.Add(this.m_cboConnections);
            this.Controls.Add(this.m_cmdSignIn);
            this.Controls.Add(this.m_lblPassword);
            this.Controls.Add(this.m_txtEmailAddress);
            this.Controls.Add(this.m_cmdCancel);
            this.Controls.Add(this.m_cmdConfig);
            this.Controls.Add(this.m_lblEmailAddress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmLogin";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Client Login";
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtEmailAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboConnections.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_cmdConfig.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkRememberPassword.Properties)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		private void m_cmdSignIn_Click(object sender, System.EventArgs e)
		{
			// Only an empty email is rejected here; one made of spaces passes and is trimmed
			// later. An empty password is allowed.
			if (m_txtEmailAddress.Text == "")
			{
                string message = LanguageService.GetString("Form.Login.Startup.frmLogin.VerifyEmailAddressMessage");
                string title = LanguageService.GetString("Form.Login.Startup.frmLogin.VerifyEmailAddressTitle");

                PELDEBEXMessageBox.Show(message, title);
				m_txtEmailAddress.Focus();
			}
			else
			{
				Connection con = (Connection)m_cboConnections.SelectedItem;
				con.Username = m_txtEmailAddress.Text;
				// The password is saved only when Remember is checked, otherwise as ""; LoginUser
				// still reads the typed password from the box.
				con.Password = m_chkRememberPassword.Checked ? m_txtPassword.Text : "";
				ClientRegistry.SaveConnections();

				// Disabling the form blocks a second click. A background thread does not keep the
				// process alive once the UI ends.
				this.Enabled = false;
				m_ifLoggingIn = true;
				Thread threadLogin = new Thread(new ThreadStart(LoginUser));
				threadLogin.Name = "Login";
				threadLogin.IsBackground = true;
				threadLogin.Start();
			}
		}

		private void m_cmdCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		private void m_cboConnections_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skipped while InitControls is still adding items.
			if (m_ifLoading) return;
			if (m_cboConnections.SelectedItem == null)
			{
				this.m_txtEmailAddress.Text = "";
				this.m_txtEmailAddress.Enabled = this.m_lblEmailAddress.Enabled = false;
				this.m_txtPassword.Text = "";
				this.m_txtPassword.Enabled = this.m_lblPassword.Enabled = false;
				this.m_cmdSignIn.Enabled = false;
				this.m_chkRememberPassword.Checked = false;
				this.m_chkRememberPassword.Enabled = false;
			}
			else
			{
				Connection con = (Connection)m_cboConnections.SelectedItem;
				this.m_txtEmailAddress.Text = con.Username;
				this.m_txtEmailAddress.Enabled = this.m_lblEmailAddress.Enabled = true;
				this.m_txtPassword.Text = con.Password;
				this.m_txtPassword.Enabled = this.m_lblPassword.Enabled = true;
				this.m_cmdSignIn.Enabled = true;
				// Remember starts checked exactly when the connection has a saved non-empty
				// password.
				this.m_chkRememberPassword.Checked = (!string.IsNullOrEmpty(con.Password));
				this.m_chkRememberPassword.Enabled = true;
			}
		}
		private void m_cmdConfig_Click(object sender, System.EventArgs e)
		{
			using (frmConnection frm = new frmConnection())
			{
				// After OK, InitControls rereads the registry, rebuilds the list and reselects the
				// default.
				frm.selectConnection(this.SelectedConnection);
				if (frm.ShowDialog(this) == DialogResult.OK)
					this.InitControls();
			}
		}
		private void frmLogin_Activated(object sender, System.EventArgs e)
		{
			// Focus goes to the first empty field; when both are filled, Sign In gets focus with
			// the password selected.
			if (m_txtEmailAddress.Text == "")
				m_txtEmailAddress.Focus();
			else
			{
				m_txtEmailAddress.SelectionLength = 0;
				if (m_txtPassword.Text == "")
					m_txtPassword.Focus();
				else
				{
					m_txtPassword.SelectionLength = m_txtPassword.Text.Length;
					m_cmdSignIn.Focus();
				}
			}
		}
		private void frmLogin_Closing(object sender, CancelEventArgs e)
		{
			// Blocks closing until LoginResult clears the flag.
			if (m_ifLoggingIn) e.Cancel = true;
		}

		/// <summary>
		/// Get the selected connection
		/// </summary>
		public Connection SelectedConnection
		{
			get
			{
				// -1 means nothing is selected.
				if (m_cboConnections.SelectedIndex == -1) return null;
				return (Connection)m_cboConnections.SelectedItem;
			}
		}

		private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
		{
            // The event may fire on another thread; BeginInvoke queues the update on the form's
            // thread without waiting.
            if (this.InvokeRequired)
                this.BeginInvoke(new ChangeUILanguageDlg(ChangeUILanguage));
            else
                this.ChangeUILanguage();
		}

        private void ChangeUILanguage()
        {
            // When the service is disabled, the designer's English texts stay.
            if (!LanguageService.Enabled)
                return;
            this.Text = LanguageService.GetString("Form.Login.Startup.frmLogin");
            this.m_lblInfo2.Text = LanguageService.GetString("Form.Login.Startup.frmLogin.m_lblInfo2");
            this.m_cmdConfig.Text = LanguageService.GetString("Form.Login.Startup.frmLogin.m_cmdConfig");
            this.m_lblConnections.Text = LanguageService.GetString("Common.Label.Connection");
            this.m_lblEmailAddress.Text = LanguageService.GetString("Common.Label.EmailAddress");
            this.m_lblPassword.Text = LanguageService.GetString("Common.Label.Password");
            this.m_chkRememberPassword.Text = LanguageService.GetString("Common.CheckBox.RememberPassword");
            this.m_cmdSignIn.Text = LanguageService.GetString("Common.Button.SignIn");
            this.m_cmdCancel.Text = LanguageService.GetString("Common.Button.Cancel");
        }
	}
}
