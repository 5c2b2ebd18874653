/*
 * Shows a borderless closing screen with the product logo, licence details, a gray-scale dealer
 * logo, a status label and a progress bar that starts automatic progress when the form loads. The
 * constructor builds the controls, fills them from licence and version data, applies localized
 * texts and subscribes to language changes, which Dispose unsubscribes. setStatusMsg lets any
 * thread update the status text by marshalling onto the UI thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using log4net;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Login.Startup {
    public class frmClose : Form {
        #region Page Data Members

        #region LabelControls

        private LabelControl m_lblStatus;

        #endregion

        #region PictureBoxes

        private PictureBox m_picLogo;
        private PictureBox m_picDealerLogo;
        private LabelControl m_lblLicensedTo;
        private LabelControl m_lblProductName;
        private LabelControl m_lblCompanyName;
        private PELDEBEX.Library.ControlLibrary.ProgressBarControlCustom m_progressBarControl;

        #endregion // PictureBoxes

        private static string m_name;
        private static readonly ILog m_logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private System.ComponentModel.Container components = null;

        #endregion // Page Data Members

        #region Construction and Finalization

        public frmClose() {
            m_name = GetType().Name;

            InitializeComponent();

            // InitControls must follow InitializeComponent, since it reads the designer dealer
            // image and writes to labels created there.
            InitControls();
            // When LanguageService is enabled this replaces the designer texts for the title, the
            // licence caption and the status label.
            changeUILanguage();
            Load += new EventHandler(frmClose_Load);            

            //-----------------------------------------
            //Language
            //-----------------------------------------
            LanguageService.OnLanguageChanged += new LanguageChangedDlg(LanguageService_OnLanguageChanged);
        }
        #endregion // Construction and Finalization

        #region Event Handlers

        private void frmClose_Load(object sender, EventArgs e) {
            // The bar is set to expect about 20 seconds of work before its automatic progress
            // starts.
            m_progressBarControl.AutoProgressExpectedSeconds = 20D;
            m_progressBarControl.AutoProgressStart();
        }

        #endregion // Event Handlers

        #region Utility

        #region InitControls

        private void InitControls() {
            SuspendLayout();

            // Without a licence both labels are blanked so the designer placeholder texts are not
            // shown.
            if (Global.Global.ClientUserLicense != null) {
                m_lblCompanyName.Text = Global.Global.ClientUserLicense.Organization;
                // Yields the product name, major version, the build number in parentheses, then
                // the build date after three spaces.
                m_lblProductName.Text = string.Format("{0} {1} (Build {2})   {3}",
                                                      Language.LanguageService.GetString("ProductName"),
                                                      Global.Version.MajorVersion,
                                                      Global.Version.BuildVersion,
                                                      Global.Version.BuildDate);
            } else {
                m_lblCompanyName.Text = "";
                m_lblProductName.Text = "";
            }

            LoadDealerLogo();

            // The icon is looked for beside the entry assembly; if it is absent the designer icon
            // stays.
            var iconPath = string.Format("{0}{1}Client.ico",
                Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location),
                Path.DirectorySeparatorChar);
            if (File.Exists(iconPath)) Icon = new Icon(iconPath);

            ResumeLayout(false);

            // The delegate that setStatusMsg passes to Invoke for cross-thread calls is created
            // here, before the constructor returns.
            m_setStatusMsgDlg = setStatusMsgInvoke;
        }

        // Load dealer logo
        private void LoadDealerLogo() {
            // The file is looked for and loaded in DllPath.
            var files = Directory.GetFiles(Global.Global.DllPath, Constants.DealerLogoFile);
            // With no matching file the designer logo is replaced by a gray-scale copy; the using
            // disposes the temporary copy because ConvertToGrayscale returns a new bitmap.
            if (files.Length == 0) {
                // use a gray-scale version of the standard logo
                using (var pic = new Bitmap(m_picDealerLogo.Image))
                    m_picDealerLogo.Image = ConvertToGrayscale(pic);
            } else {
                // Load Dealer (Customer) logo
                try {
                    // Constants.DealerLogoFile is used as a search pattern, and only the first
                    // match in the array is loaded.
                    var path = files[0];
                    var pic = new Bitmap(path);
                    var grayscale = ConvertToGrayscale(pic);
                    // Disposing the source releases the file, which a Bitmap built from a path
                    // keeps locked.
                    pic.Dispose();
                    m_picDealerLogo.Image = grayscale;
                    m_picDealerLogo.BringToFront();
                } catch (Exception exception) {
                    // On failure the designer logo is left as it was, not converted to gray.
                    m_logger.Error(exception);
                }
            }
        }

        // Convert source image to gray-scale image.
        private Bitmap ConvertToGrayscale(Bitmap source) {
            var bm = new Bitmap(source.Width, source.Height);
            for (var y = 0; y < bm.Height; y++) {
                for (var x = 0; x < bm.Width; x++) {
                    var p = source.GetPixel(x, y);
                    // The weights sum to 1, so white stays 255; pure red (255,0,0) gives 76.
                    // FromArgb with three values makes every pixel opaque, dropping any
                    // transparency.
                    var luma = (int)(p.R * 0.30 + p.G * 0.59 + p.B * 0.11);
                    bm.SetPixel(x, y, Color.FromArgb(luma, luma, luma));
                }
            }
            return bm;
        }
        #endregion // InitControls

        // Removes the LanguageService handler
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // A new delegate instance still removes the handler, because delegates compare
                // equal by target and method.
                LanguageService.OnLanguageChanged -= new LanguageChangedDlg(LanguageService_OnLanguageChanged);

                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public void setStatusMsg(string msg) {
            // Invoke is synchronous, so a background caller waits until the label has changed.
            if (InvokeRequired)
                Invoke(m_setStatusMsgDlg, new object[] { msg });
            else
                setStatusMsgInvoke(msg);
        }

        #region SetStatusMsgDlg

        private delegate void SetStatusMsgDlg(string msg);

        private SetStatusMsgDlg m_setStatusMsgDlg;

        private void setStatusMsgInvoke(string msg) {
            m_lblStatus.Text = msg;
        }


        #endregion  // SetStatusMsgDlg

        #region InitializeComponent

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(frmClose));
            m_picLogo = new PictureBox();
            m_lblStatus = new LabelControl();
            m_picDealerLogo = new PictureBox();
            m_lblLicensedTo = new LabelControl();
            m_lblProductName = new LabelControl();
            m_lblCompanyName = new LabelControl();
            m_progressBarControl = new PELDEBEX.Library.ControlLibrary.ProgressBarControlCustom();
            ((System.ComponentModel.ISupportInitialize)(m_picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_picDealerLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(m_progressBarControl.Properties)).BeginInit();
            SuspendLayout();
            // 
            // m_picLogo
            // 
            m_picLogo.BackColor = Color.White;
            m_picLogo.BorderStyle = BorderStyle.FixedSingle;
            m_picLogo.Dock = DockStyle.Fill;
            m_picLogo.Image = ((Image)(resources.GetObject("m_picLogo.Image")));
            m_picLogo.Location = new Point(0, 0);
            m_picLogo.Name = "m_picLogo";
            m_picLogo.Size = new Size(487, 325);
            m_picLogo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_picLogo.TabIndex = 0;
            m_picLogo.TabStop = false;
            // 
            // m_lblStatus
            // 
            m_lblStatus.Appearance.BackColor = Color.White;
            m_lblStatus.Appearance.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            m_lblStatus.Location = new Point(16, 292);
            m_lblStatus.Name = "m_lblStatus";
            m_lblStatus.Size = new Size(46, 13);
            m_lblStatus.TabIndex = 1;
            m_lblStatus.Text = "Closing...";
            // 
            // m_picDealerLogo
            // 
            m_picDealerLogo.BackColor = SystemColors.Window;
            m_picDealerLogo.Image = ((Image)(resources.GetObject("m_picDealerLogo.Image")));
            m_picDealerLogo.Location = new Point(1, 72);
            m_picDealerLogo.Name = "m_picDealerLogo";
            m_picDealerLogo.Size = new Size(483, 203);
            m_picDealerLogo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_picDealerLogo.TabIndex = 9;
            m_picDealerLogo.TabStop = false;
            // 
            // m_lblLicensedTo
            // 
            m_lblLicensedTo.Appearance.BackColor = Color.White;
            m_lblLicensedTo.Appearance.Font = new Font("Tahoma", 7.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            m_lblLicensedTo.Location = new Point(10, 16);
            m_lblLicensedTo.Name = "m_lblLicensedTo";
            m_lblLicensedTo.Size = new Size(54, 12);
            m_lblLicensedTo.TabIndex = 12;
            m_lblLicensedTo.Text = "Licensed to:";
            // 
            // m_lblProductName
            // 
            m_lblProductName.Appearance.BackColor = Color.White;
            m_lblProductName.Appearance.Font = new Font("Tahoma", 6.5F);
            m_lblProductName.Location = new Point(10, 52);
            m_lblProductName.Name = "m_lblProductName";
            m_lblProductName.Size = new Size(172, 11);
            m_lblProductName.TabIndex = 11;
            m_lblProductName.Text = "InfoFlo 1.0.0.1    9/30/2003";
            // 
            // m_lblCompanyName
            // 
            m_lblCompanyName.Appearance.BackColor = Color.White;
            m_lblCompanyName.Appearance.Font = new Font("Tahoma", 6.5F);
            m_lblCompanyName.Location = new Point(10, 40);
            m_lblCompanyName.Name = "m_lblCompanyName";
            m_lblCompanyName.Size = new Size(74, 11);
            m_lblCompanyName.TabIndex = 10;
            m_lblCompanyName.Text = "Example Corporation";
            // 
            // m_progressBarControl
            // 
            m_progressBarControl.EditValue = 0;
            m_progressBarControl.Location = new Point(14, 310);
            m_progressBarControl.Name = "m_progressBarControl";
            m_progressBarControl.Properties.Appearance.Font = new Font("Tahoma", 8F);
            m_progressBarControl.Properties.Appearance.ForeColor = Color.Black;
            m_progressBarControl.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            m_progressBarControl.Properties.EndColor = Color.Black;
            m_progressBarControl.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            m_progressBarControl.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
            m_progressBarControl.Properties.StartColor = Color.Black;
            m_progressBarControl.Size = new Size(458, 1);
            m_progressBarControl.TabIndex = 13;
            // 
            // frmClose
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(487, 325);
            Controls.Add(m_progressBarControl);
            Controls.Add(m_picDealerLogo);
            Controls.Add(m_lblLicensedTo);
            Controls.Add(m_lblProductName);
            Controls.Add(m_lblCompanyName);
            Controls.Add(m_lblStatus);
            Controls.Add(m_picLogo);
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = FormBorderStyle.None;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "frmClose";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "InfoFlo";
            ((System.ComponentModel.ISupportInitialize)(m_picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_picDealerLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(m_progressBarControl.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion // InitializeComponent

        #region LanguageService_OnLanguageChanged

        private void LanguageService_OnLanguageChanged(object sender, string newLanguage) {
            // BeginInvoke queues the update without making the language-change notifier wait for
            // the UI thread.
            if (this.InvokeRequired)
                this.BeginInvoke(new changeUILanguageDlg(changeUILanguage));
            else
                changeUILanguage();
        }

        private delegate void changeUILanguageDlg();

        private void changeUILanguage() {
            // When localization is disabled the designer texts stay in place.
            if (!LanguageService.Enabled) return;

            //Page itself
            Text = LanguageService.GetString("Form.Login.Startup.frmClose");

            //Controls
            m_lblLicensedTo.Text = LanguageService.GetString("Common.Label.LicensedTo");
            m_lblStatus.Text = LanguageService.GetString("Progress.Closing.1");
        }

        #endregion
        #endregion // Utility
    }
}
