/*
 * Shows a borderless form with a logo, license and version labels, a status message and a progress
 * bar started automatically on Load. A dealer logo file, if present, replaces the built-in image
 * in grayscale, and an icon file next to the entry assembly, if present, replaces the form icon.
 * SetStatusMsg can be called from any thread and marshals to the UI thread. Localized texts
 * refresh on language change, and that static subscription is removed in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ControlLibrary;
using PELDEBEX.Client.Language;
using PELDEBEX.Utils.Common;
using VersionG = PELDEBEX.Client.Global.Version;

namespace PELDEBEX.Client.Login.Startup
{
    public class FrmClose : Form
    {
        private static readonly ILogger m_logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        // required designer variable.
        private readonly Container components;

        
        public FrmClose()
        {
            // Must run first, because InitializeDesigner dereferences the controls created here.
            InitializeComponent();
            InitializeDesigner();
            Load += OnLoadDlg;
            // A static event keeps this form referenced until Dispose unsubscribes it.
            LanguageService.LanguageChanged += OnLanguageChanged;
        }

        private void OnLoadDlg(object sender, EventArgs e)
        {
            // The designer already sets 20 seconds, and this repeats it just before the automatic
            // progress starts.
            progressBar.AutoProgressExpectedSeconds = 20D;
            progressBar.AutoProgressStart();
        }

        /// <summary>
        /// When designer generated code changes, this routine must sync with designer form.
        /// </summary>
        private void InitializeDesigner()
        {
            SuspendLayout();
            // --------------------
            // Frm_auto_update
            // --------------------
            Icon = Properties.Resources.Client;
            // Without a license both labels are blanked, replacing the designer placeholder texts.
            if (Global.Global.ClientUserLicense == null)
            {
                Lbl_customer.Text = "";
                Lbl_version.Text = "";
            }
            else
            {
                Lbl_customer.Text = Global.Global.ClientUserLicense.Organization;
                Lbl_version.Text = LanguageService.GetString(763, LanguageService.GetString(767), VersionG.MajorVersion, VersionG.BuildVersion,
                    VersionG.BuildDate);
            }

            // Loaded after the designer image is set, so a readable dealer logo overrides it.
            LoadDealerLogoConfig();

            //Default System icon 
            var logoPath = $"{Path.GetDirectoryName(Assembly.GetEntryAssembly().Location)}{Path.DirectorySeparatorChar}config{Path.DirectorySeparatorChar}vci-icon.ico";
            if (File.Exists(logoPath))
            {
                Icon = new Icon(logoPath);
            }

            UpdateResString();
            ResumeLayout(false);
            // Cached so that SetStatusMsg can pass it to Invoke from other threads.
            m_dlgSetStatusMsg = DoSetStatusMsg;
        }

        private void LoadDealerLogoConfig()
        {
            // A missing file is skipped silently, and an unreadable one is logged, with the
            // designer image kept.
            if (!File.Exists(Constants.DealerLogoFile))
                return;
            try
            {
                // The source bitmap is disposed after conversion, and the PictureBox gets a
                // separate copy, so it holds no lock on the file.
                using (var origImg = new Bitmap(Constants.DealerLogoFile))
                {
                    pictureBoxLogo.Image = ImageToGray(origImg);
                }
            }
            catch (Exception e)
            {
                m_logger.LogError(e, $@"Failed to load dealer logo.");
            }
        }

        private Bitmap ImageToGray(Bitmap img)
        {
            var newImg = new Bitmap(img.Width, img.Height);
            for (var y = 0; y < newImg.Height; y++)
            {
                for (var x = 0; x < newImg.Width; x++)
                {
                    var c = img.GetPixel(x, y);
                    // The weights sum to 1, so the result stays within 0 to 255; pure red
                    // (255,0,0) gives 76.5, truncated to 76. Alpha is not copied, so every output
                    // pixel is opaque.
                    var grayColor = (int)(c.R * 0.3 + c.G * 0.59 + c.B * 0.11);
                    newImg.SetPixel(x, y, Color.FromArgb(grayColor, grayColor, grayColor));
                }
            }

            return newImg;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the static subscription so language changes no longer call into the
                // disposed form.
                LanguageService.LanguageChanged -= OnLanguageChanged;
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        public void SetStatusMsg(string msg)
        {
            if (InvokeRequired)
            {
                // Invoke is synchronous, so the calling thread waits until the label has been
                // updated.
                Invoke(m_dlgSetStatusMsg, msg);
                return;
            }

            DoSetStatusMsg(msg);
        }

        private delegate void SetStatusHandler(string msg);

        private void DoSetStatusMsg(string msg)
        {
            lbl_msg.Text = msg;
        }

        #region DESIGNER CODE

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmClose));
            pictureBoxLogo = new System.Windows.Forms.PictureBox();
            lbl_msg = new DevExpress.XtraEditors.LabelControl();
            Lbl_selrozo = new DevExpress.XtraEditors.LabelControl();
            Lbl_version = new DevExpress.XtraEditors.LabelControl();
            Lbl_customer = new DevExpress.XtraEditors.LabelControl();
            progressBar = new ProgressBarControlCustom();
            ((System.ComponentModel.ISupportInitialize)pictureBoxLogo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)progressBar.Properties).BeginInit();
            SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            pictureBoxLogo.BackColor = System.Drawing.Color.White;
            pictureBoxLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pictureBoxLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            pictureBoxLogo.Image = (System.Drawing.Image)resources.GetObject("pictureBoxLogo.Image");
            pictureBoxLogo.Location = new System.Drawing.Point(0, 0);
            pictureBoxLogo.Name = "pictureBoxLogo";
            pictureBoxLogo.Size = new System.Drawing.Size(487, 325);
            pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            pictureBoxLogo.TabIndex = 0;
            pictureBoxLogo.TabStop = false;
            // 
            // lbl_msg
            // 
            lbl_msg.Appearance.BackColor = System.Drawing.Color.White;
            lbl_msg.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            lbl_msg.Location = new System.Drawing.Point(16, 292);
            lbl_msg.Name = "lbl_msg";
            lbl_msg.Size = new System.Drawing.Size(46, 13);
            lbl_msg.TabIndex = 1;
            lbl_msg.Text = "msg";
            // 
            // Lbl_selrozo
            // 
            Lbl_selrozo.Appearance.BackColor = System.Drawing.Color.White;
            Lbl_selrozo.Appearance.Font = new System.Drawing.Font("Tahoma", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            Lbl_selrozo.Location = new System.Drawing.Point(10, 16);
            Lbl_selrozo.Name = "Lbl_selrozo";
            Lbl_selrozo.Size = new System.Drawing.Size(54, 12);
            Lbl_selrozo.TabIndex = 12;
            Lbl_selrozo.Text = "SELROZO";
            // 
            // Lbl_version
            // 
            Lbl_version.Appearance.BackColor = System.Drawing.Color.White;
            Lbl_version.Appearance.Font = new System.Drawing.Font("Tahoma", 6.5F);
            Lbl_version.Location = new System.Drawing.Point(10, 52);
            Lbl_version.Name = "Lbl_version";
            Lbl_version.Size = new System.Drawing.Size(115, 11);
            Lbl_version.TabIndex = 11;
            Lbl_version.Text = "DMS Client V7.0.10.423 2014-09-29";
            // 
            // Lbl_customer
            // 
            Lbl_customer.Appearance.BackColor = System.Drawing.Color.White;
            Lbl_customer.Appearance.Font = new System.Drawing.Font("Tahoma", 6.5F);
            Lbl_customer.Location = new System.Drawing.Point(10, 40);
            Lbl_customer.Name = "Lbl_customer";
            Lbl_customer.Size = new System.Drawing.Size(74, 11);
            Lbl_customer.TabIndex = 10;
            Lbl_customer.Text = "11111111111";
            // 
            // progressBar
            // 
            progressBar.AutoProgressExpectedSeconds = 20D;
            progressBar.Location = new System.Drawing.Point(14, 310);
            progressBar.Name = "progressBar";
            progressBar.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            progressBar.Properties.Appearance.ForeColor = System.Drawing.Color.Black;
            progressBar.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            progressBar.Properties.EndColor = System.Drawing.Color.Black;
            progressBar.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            progressBar.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
            progressBar.Properties.StartColor = System.Drawing.Color.Black;
            progressBar.Size = new System.Drawing.Size(458, 1);
            progressBar.TabIndex = 13;
            // 
            // Frm_auto_update
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(487, 325);
            Controls.Add(progressBar);
            Controls.Add(Lbl_selrozo);
            Controls.Add(Lbl_version);
            Controls.Add(Lbl_customer);
            Controls.Add(lbl_msg);
            Controls.Add(pictureBoxLogo);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "Frm_auto_update";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "OEM Update";
            ((System.ComponentModel.ISupportInitialize)pictureBoxLogo).EndInit();
            ((System.ComponentModel.ISupportInitialize)progressBar.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private void OnLanguageChanged(object sender, string newCulture)
        {
            if (InvokeRequired)
            {
                // Unlike SetStatusMsg, this posts asynchronously, so whoever raises the language
                // change does not wait.
                BeginInvoke(new Action(UpdateResString));
                return;
            }

            UpdateResString();
        }

        private void UpdateResString()
        {
            Text = LanguageService.GetString(762);
            Lbl_selrozo.Text = LanguageService.GetString(760);
            // This also replaces any status message set earlier through SetStatusMsg.
            lbl_msg.Text = LanguageService.GetString(761);
        }

        #endregion

        #region MEMBER VARIABLES

        private DevExpress.XtraEditors.LabelControl lbl_msg;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private DevExpress.XtraEditors.LabelControl Lbl_selrozo;
        private DevExpress.XtraEditors.LabelControl Lbl_version;
        private DevExpress.XtraEditors.LabelControl Lbl_customer;
        private ProgressBarControlCustom progressBar;

        private SetStatusHandler m_dlgSetStatusMsg;

        #endregion
    }
}
