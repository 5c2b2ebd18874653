#pragma warning disable 1591

namespace PELDEBEX.Client.Login.Startup
{
    partial class frmStartup
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmStartup));
            this.m_lblStatus = new DevExpress.XtraEditors.LabelControl();
            this.m_lblCompanyName = new DevExpress.XtraEditors.LabelControl();
            this.m_lblProductName = new DevExpress.XtraEditors.LabelControl();
            this.m_lblLicensedTo = new DevExpress.XtraEditors.LabelControl();
            this.m_picDealerLogo = new System.Windows.Forms.PictureBox();
            this.m_picLogo = new System.Windows.Forms.PictureBox();
            this.m_progressBarControl = new PELDEBEX.Library.ControlLibrary.ProgressBarControlCustom();
            ((System.ComponentModel.ISupportInitialize)(this.m_picDealerLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_picLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBarControl.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblStatus
            // 
            this.m_lblStatus.Appearance.BackColor = System.Drawing.Color.White;
            this.m_lblStatus.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.m_lblStatus.Location = new System.Drawing.Point(16, 292);
            this.m_lblStatus.Name = "m_lblStatus";
            this.m_lblStatus.Size = new System.Drawing.Size(49, 13);
            this.m_lblStatus.TabIndex = 1;
            this.m_lblStatus.Text = "Loading...";
            // 
            // m_lblCompanyName
            // 
            this.m_lblCompanyName.Appearance.BackColor = System.Drawing.Color.White;
            this.m_lblCompanyName.Appearance.Font = new System.Drawing.Font("Tahoma", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.m_lblCompanyName.Location = new System.Drawing.Point(12, 46);
            this.m_lblCompanyName.Name = "m_lblCompanyName";
            this.m_lblCompanyName.Size = new System.Drawing.Size(74, 11);
            this.m_lblCompanyName.TabIndex = 2;
            this.m_lblCompanyName.Text = "Sample Company Inc";
            // 
            // m_lblProductName
            // 
            this.m_lblProductName.Appearance.BackColor = System.Drawing.Color.White;
            this.m_lblProductName.Appearance.Font = new System.Drawing.Font("Tahoma", 6.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.m_lblProductName.Location = new System.Drawing.Point(12, 58);
            this.m_lblProductName.Name = "m_lblProductName";
            this.m_lblProductName.Size = new System.Drawing.Size(172, 11);
            this.m_lblProductName.TabIndex = 3;
            this.m_lblProductName.Text = "InfoFlo 1.0.0.1    9/30/2003";
            // 
            // m_lblLicensedTo
            // 
            this.m_lblLicensedTo.Appearance.BackColor = System.Drawing.Color.White;
            this.m_lblLicensedTo.Appearance.Font = new System.Drawing.Font("Tahoma", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.m_lblLicensedTo.Location = new System.Drawing.Point(12, 18);
            this.m_lblLicensedTo.Name = "m_lblLicensedTo";
            this.m_lblLicensedTo.Size = new System.Drawing.Size(54, 12);
            this.m_lblLicensedTo.TabIndex = 7;
            this.m_lblLicensedTo.Text = "Licensed to:";
            // 
            // m_picDealerLogo
            // 
            this.m_picDealerLogo.BackColor = System.Drawing.SystemColors.Window;
            this.m_picDealerLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_picDealerLogo.Image")));
            this.m_picDealerLogo.Location = new System.Drawing.Point(1, 71);
            this.m_picDealerLogo.Name = "m_picDealerLogo";
            this.m_picDealerLogo.Size = new System.Drawing.Size(483, 203);
            this.m_picDealerLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.m_picDealerLogo.TabIndex = 9;
            this.m_picDealerLogo.TabStop = false;
            // 
            // m_picLogo
            // 
            this.m_picLogo.BackColor = System.Drawing.Color.White;
            this.m_picLogo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_picLogo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_picLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_picLogo.Image")));
            this.m_picLogo.Location = new System.Drawing.Point(0, 0);
            this.m_picLogo.Name = "m_picLogo";
            this.m_picLogo.Size = new System.Drawing.Size(487, 325);
            this.m_picLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.m_picLogo.TabIndex = 0;
            this.m_picLogo.TabStop = false;
            // 
            // m_progressBarControl
            // 
            this.m_progressBarControl.Location = new System.Drawing.Point(14, 310);
            this.m_progressBarControl.Name = "m_progressBarControl";
            this.m_progressBarControl.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_progressBarControl.Properties.Appearance.ForeColor = System.Drawing.Color.Black;
            this.m_progressBarControl.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_progressBarControl.Properties.EndColor = System.Drawing.Color.Black;
            this.m_progressBarControl.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_progressBarControl.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
            this.m_progressBarControl.Properties.StartColor = System.Drawing.Color.Black;
            this.m_progressBarControl.Size = new System.Drawing.Size(458, 1);
            this.m_progressBarControl.TabIndex = 10;
            // 
            // frmStartup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(487, 325);
            this.Controls.Add(this.m_progressBarControl);
            this.Controls.Add(this.m_picDealerLogo);
            this.Controls.Add(this.m_lblLicensedTo);
            this.Controls.Add(this.m_lblProductName);
            this.Controls.Add(this.m_lblCompanyName);
            this.Controls.Add(this.m_lblStatus);
            this.Controls.Add(this.m_picLogo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmStartup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Client Login";
            ((System.ComponentModel.ISupportInitialize)(this.m_picDealerLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_picLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_progressBarControl.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.PictureBox m_picLogo;
        private DevExpress.XtraEditors.LabelControl m_lblStatus;
        private DevExpress.XtraEditors.LabelControl m_lblCompanyName;
        private DevExpress.XtraEditors.LabelControl m_lblProductName;
        private DevExpress.XtraEditors.LabelControl m_lblLicensedTo;
        private System.Windows.Forms.PictureBox m_picDealerLogo;
        private PELDEBEX.Library.ControlLibrary.ProgressBarControlCustom m_progressBarControl;
    }
}

#pragma warning restore 1591
