/*
 * Shows a borderless, topmost reminder about the trial licence and reports the user's choice
 * through DialogResult: OK for buy, Cancel for continue. One form instance is kept in a static
 * field. InstanceOf hands out that instance and resets its usage mode before each use. All visible
 * text comes from changeUILanguage. It picks the message and the dismiss caption by usage mode:
 * the licence's remaining days for login and logout, and a fixed message when the trial has
 * expired. The form subscribes to the static language-changed event so its text follows language
 * switches, and it unsubscribes in Dispose.
 */
#region

using System;
using System.Windows.Forms;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using DevExpress.Utils;
using DevExpress.XtraEditors;

#endregion

namespace PELDEBEX.Client.Login.Startup
{
    public class frmTrialReminder : XtraForm
    {
        #region Vars...

        private static object m_lockObj = new object();
        /// <summary>
        /// Shared form handed out by InstanceOf.
        /// </summary>
        private static frmTrialReminder m_instance;
        private TrialNotificationUsage m_usage;
        private DevExpress.XtraEditors.LabelControl m_lblReminder;
        private DevExpress.XtraEditors.LabelControl m_lblMessage;
        private DevExpress.XtraEditors.LabelControl m_lblBuyMessage;
        private SimpleButton m_cmdBuy;
        private SimpleButton m_cmdDismiss;
        private PictureBox m_picLogo;
        private PictureBox m_picBackground;

        #endregion

        #region Class Public Methods...

        /// <summary>
        /// Create single instance of this form
        /// </summary>
        /// <param name="usage">An enumerated value representing how this form will function</param>
        /// <returns>instance of frmTrialReminder</returns>
        public static frmTrialReminder InstanceOf(TrialNotificationUsage usage)
        {
            if (m_instance == null)
            {
                lock (m_lockObj)
                {
                    // Created only on the first call; later calls reuse the same form.
                    m_instance = new frmTrialReminder(usage);
                }    
            }
            // The usage is overwritten on every call and the text is then refreshed, so a reused
            // form shows text for the latest usage.
            m_instance.m_usage = usage;
            // The handler ignores its arguments, so null and an empty string are passed only to
            // trigger a refresh.
            m_instance.LanguageService_OnLanguageChanged(null, String.Empty);

            return m_instance;
        }

        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Private so that instances come only from InstanceOf.
        /// </summary>
        private frmTrialReminder(TrialNotificationUsage usage)
        {
            // Controls must exist before InitControls writes their text.
            InitializeComponent();
            // m_usage must be set before InitControls, because changeUILanguage chooses text by
            // it.
            m_usage = usage;
            InitControls();
            InitEvents();
        }

        #region Class Methods..

        /// <summary>
        /// Initializes Controls within the form
        /// </summary>
        private void InitControls()
		{	
		    SuspendLayout();
		    changeUILanguage();
		    ResumeLayout();
		}

        /// <summary>
        /// Initializes event handlers for controls
        /// </summary>
		private void InitEvents()
		{
		    m_cmdBuy.Click += m_cmdBuy_Click;
		    m_cmdDismiss.Click += m_cmdDismiss_Click;

            // This static event holds a reference to the form until Dispose removes the handler.
            LanguageService.OnLanguageChanged +=
                new LanguageChangedDlg(LanguageService_OnLanguageChanged);
		}

        /// <summary>
        /// Triggered when the m_cmdBuy button is clicked. This enables client users
        /// to purchase the application if currently using the trial version
        /// </summary>
        /// <param name="sender">This assigns control to anything that triggers the navigateBuyNow event - in this case it is the m_cmdBuy button</param>
        /// <param name="e">Contains all of the event data sent with this event</param>
        private void m_cmdBuy_Click(object sender, EventArgs e)
		{
            // Setting DialogResult on a modally shown form closes it; OK tells the caller the user
            // chose to buy.
            DialogResult = DialogResult.OK;
		}

        /// <summary>
        /// Triggered when the m_cmdDismiss button is clicked. Closes the form and confirms to
        /// go ahead and start the client.
        /// </summary>
        /// <param name="sender">This assigns control to anything that triggers the startClient event - in this case it is the m_cmdDismiss button</param>
        /// <param name="e">Contains all of the event data sent with this event</param>
        private void m_cmdDismiss_Click(object sender, EventArgs e)
		{
            // The designer also makes this button the CancelButton, so pressing Escape gives the
            // same Cancel result.
            DialogResult = DialogResult.Cancel;
		}

        /// <summary>
        /// Triggers when the LanguageService.OnLanguageChanged event is triggered
        /// </summary>
        /// <param name="sender">Control assigned to the LanguageService</param>
        /// <param name="newLanguage">Language that LanguageService is changing to</param>
        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
		{
			// The event may be raised on another thread; BeginInvoke queues the update on the UI
			// thread and returns without waiting.
			if (InvokeRequired) BeginInvoke(new changeUILanguageDlg(changeUILanguage));
            else changeUILanguage();
		}

        void changeUILanguage()
        {
            // When localization is disabled the designer texts remain, including a fixed day count
            // in the message.
            if (!LanguageService.Enabled) return;
            // Clears the caption text.
            Text = "";
            m_lblBuyMessage.Text = LanguageService.GetString("Form.Login.Startup.frmTrialReminder.m_lblBuyMessage.Text");
            m_cmdBuy.Text = LanguageService.GetString("Form.Login.Startup.frmTrialReminder.m_cmdBuy.Text");
            m_lblReminder.Text = LanguageService.GetString("Form.Login.Startup.frmLogin.TrialNotify.Caption");
            string message;
            // The switch has no default branch, so any other usage value leaves the message and
            // dismiss texts as they were.
            switch (m_usage)
            {
                case TrialNotificationUsage.OnLogin:
                    // The licence's remaining days fill the message's format argument; login and
                    // logout differ only in the dismiss caption.
                    message = string.Format(LanguageService.GetString("Form.Login.Startup.frmLogin.TrialNotify.Message"),
                                            Global.Global.ClientUserLicense.ExpireDays);
                    m_lblMessage.Text = message;
                    m_cmdDismiss.Text = LanguageService.GetString("Form.Login.Startup.frmTrialReminder.m_cmdDissmiss.OnLogin");
                    break;
                case TrialNotificationUsage.OnLogout:
                    message = string.Format(LanguageService.GetString("Form.Login.Startup.frmLogin.TrialNotify.Message"),
                                            Global.Global.ClientUserLicense.ExpireDays);
                    m_lblMessage.Text = message;
                    m_cmdDismiss.Text = LanguageService.GetString("Form.Login.Startup.frmTrialReminder.m_cmdDissmiss.OnLogout");
                    break;
                // The expired case shows no day count and reuses the logout dismiss caption.
                case TrialNotificationUsage.Expired:
                    m_lblMessage.Text = LanguageService.GetString("Form.Login.Startup.frmTrialReminder.m_lblMessage.ExpiredMessage");
                    m_cmdDismiss.Text = LanguageService.GetString("Form.Login.Startup.frmTrialReminder.m_cmdDissmiss.OnLogout");
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Matches changeUILanguage so it can be passed to BeginInvoke.
        /// </summary>
        private delegate void changeUILanguageDlg();

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate with the same target and method still removes the earlier
                // subscription, so the static event no longer keeps the disposed form reachable.
                LanguageService.OnLanguageChanged -=
                    new LanguageChangedDlg(LanguageService_OnLanguageChanged);


                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		
        #region Visual Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTrialReminder));
			this.m_lblReminder = new DevExpress.XtraEditors.LabelControl();
			this.m_lblMessage = new DevExpress.XtraEditors.LabelControl();
			this.m_lblBuyMessage = new DevExpress.XtraEditors.LabelControl();
			this.m_cmdBuy = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdDismiss = new DevExpress.XtraEditors.SimpleButton();
			this.m_picLogo = new System.Windows.Forms.PictureBox();
			this.m_picBackground = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.m_picLogo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_picBackground)).BeginInit();
			this.SuspendLayout();
			// 
			// m_lblReminder
			// 
			this.m_lblReminder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblReminder.Appearance.BackColor = System.Drawing.Color.White;
			this.m_lblReminder.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblReminder.Appearance.Options.UseBackColor = true;
			this.m_lblReminder.Appearance.Options.UseFont = true;
			this.m_lblReminder.Appearance.Options.UseTextOptions = true;
			this.m_lblReminder.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_lblReminder.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.m_lblReminder.Location = new System.Drawing.Point(163, 76);
			this.m_lblReminder.MaximumSize = new System.Drawing.Size(400, 40);
			this.m_lblReminder.Name = "m_lblReminder";
			this.m_lblReminder.Size = new System.Drawing.Size(84, 19);
			this.m_lblReminder.TabIndex = 3;
			this.m_lblReminder.Text = "Reminder";
			// 
			// m_lblMessage
			// 
			this.m_lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblMessage.Appearance.BackColor = System.Drawing.Color.White;
			this.m_lblMessage.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblMessage.Appearance.Options.UseBackColor = true;
			this.m_lblMessage.Appearance.Options.UseFont = true;
			this.m_lblMessage.Appearance.Options.UseTextOptions = true;
			this.m_lblMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_lblMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.m_lblMessage.Location = new System.Drawing.Point(2, 121);
			this.m_lblMessage.MaximumSize = new System.Drawing.Size(400, 0);
			this.m_lblMessage.Name = "m_lblMessage";
			this.m_lblMessage.Size = new System.Drawing.Size(384, 19);
			this.m_lblMessage.TabIndex = 4;
			this.m_lblMessage.Text = "Your trial period will expire in 30 day(s).";
			// 
			// m_lblBuyMessage
			// 
			this.m_lblBuyMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_lblBuyMessage.Appearance.BackColor = System.Drawing.Color.White;
			this.m_lblBuyMessage.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_lblBuyMessage.Appearance.Options.UseBackColor = true;
			this.m_lblBuyMessage.Appearance.Options.UseFont = true;
			this.m_lblBuyMessage.Appearance.Options.UseTextOptions = true;
			this.m_lblBuyMessage.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_lblBuyMessage.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.m_lblBuyMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.m_lblBuyMessage.Location = new System.Drawing.Point(7, 159);
            this.m_lblBuyMessage.MaximumSize = new System.Drawing.Size(400, 50);
			this.m_lblBuyMessage.Name = "m_lblBuyMessage";
			this.m_lblBuyMessage.Size = new System.Drawing.Size(384, 38);
			this.m_lblBuyMessage.TabIndex = 5;
			this.m_lblBuyMessage.Text = "If you wish to purchase now click the \'Buy Now\' button.";
			// 
			// m_cmdBuy
			// 
			this.m_cmdBuy.Appearance.BackColor = System.Drawing.Color.White;
			this.m_cmdBuy.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_cmdBuy.Appearance.Options.UseBackColor = true;
			this.m_cmdBuy.Appearance.Options.UseFont = true;
			this.m_cmdBuy.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
			this.m_cmdBuy.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdBuy.Image")));
			this.m_cmdBuy.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleRight;
			this.m_cmdBuy.Location = new System.Drawing.Point(65, 227);
			this.m_cmdBuy.LookAndFeel.UseDefaultLookAndFeel = false;
			this.m_cmdBuy.Name = "m_cmdBuy";
			this.m_cmdBuy.Size = new System.Drawing.Size(110, 37);
			this.m_cmdBuy.TabIndex = 6;
			this.m_cmdBuy.Text = "Buy Now";
			// 
			// m_cmdDismiss
			// 
			this.m_cmdDismiss.Appearance.BackColor = System.Drawing.Color.White;
			this.m_cmdDismiss.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_cmdDismiss.Appearance.Options.UseBackColor = true;
			this.m_cmdDismiss.Appearance.Options.UseFont = true;
			this.m_cmdDismiss.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
			this.m_cmdDismiss.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cmdDismiss.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleRight;
			this.m_cmdDismiss.Location = new System.Drawing.Point(229, 227);
			this.m_cmdDismiss.LookAndFeel.UseDefaultLookAndFeel = false;
			this.m_cmdDismiss.Name = "m_cmdDismiss";
			this.m_cmdDismiss.Size = new System.Drawing.Size(110, 37);
			this.m_cmdDismiss.TabIndex = 7;
			this.m_cmdDismiss.Text = "Continue";
			// 
			// m_picLogo
			// 
			this.m_picLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_picLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_picLogo.Image")));
			this.m_picLogo.Location = new System.Drawing.Point(119, 12);
			this.m_picLogo.Name = "m_picLogo";
			this.m_picLogo.Size = new System.Drawing.Size(171, 52);
			this.m_picLogo.TabIndex = 8;
			this.m_picLogo.TabStop = false;
			// 
			// m_picBackground
			// 
			this.m_picBackground.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_picBackground.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_picBackground.Image = ((System.Drawing.Image)(resources.GetObject("m_picBackground.Image")));
			this.m_picBackground.Location = new System.Drawing.Point(0, 0);
			this.m_picBackground.Name = "m_picBackground";
			this.m_picBackground.Size = new System.Drawing.Size(410, 310);
			this.m_picBackground.TabIndex = 9;
			this.m_picBackground.TabStop = false;
			// 
			// frmTrialReminder
			// 
			this.AcceptButton = this.m_cmdBuy;
			this.Appearance.BackColor = System.Drawing.Color.White;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cmdDismiss;
			this.ClientSize = new System.Drawing.Size(410, 310);
			this.Controls.Add(this.m_picLogo);
			this.Controls.Add(this.m_cmdDismiss);
			this.Controls.Add(this.m_cmdBuy);
			this.Controls.Add(this.m_lblBuyMessage);
			this.Controls.Add(this.m_lblMessage);
			this.Controls.Add(this.m_lblReminder);
			this.Controls.Add(this.m_picBackground);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmTrialReminder";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "frmTrialReminder";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.m_picLogo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_picBackground)).EndInit();
			this.ResumeLayout(false);

        }
		#endregion

    }
}
