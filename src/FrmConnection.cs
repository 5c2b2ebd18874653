/*
 * Keeps a list of server connections for the user to edit. It fills a list view from
 * ClientRegistry.Connections, shows the selected Connection in the settings group, and writes each
 * user edit straight into the Connection held in the selected item's Tag. The editors are filled
 * in code with m_bInternalEventCompilance set, so the change handlers skip write-back, and
 * m_bSettingsChanged records each user edit, add or delete. The Leave and Delete handlers warn
 * about empty or duplicate values, but only the semicolon check on the label blocks an edit. OK,
 * or answering Yes when closing with changes, rebuilds the list through IsConnectionValid and
 * persists it with ClientRegistry.SaveConnections, while LanguageService events relabel the
 * controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using DevExpress.XtraEditors;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Win32;

namespace PELDEBEX.Client.Login.Startup
{
    public class FrmConnection : XtraForm
    {
        /// <summary>
        /// The logger is named after the declaring type, which reflection finds from inside the
        /// static initializer.
        /// </summary>
        private static readonly ILogger Logger =
            AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// The order matters here. The controls must exist before LoadSettings fills them, and
        /// RegisterEvents runs last, so the first fill fires none of the editor handlers it
        /// attaches.
        /// </summary>
        public FrmConnection()
        {
            InitializeComponent();
            LoadSettings();
            RegisterEvents();
        }

        private void LoadSettings()
        {
            // Both flags start cleared, so a freshly opened form does not count as changed.
            m_bInternalEventCompilance = false;
            m_bSettingsChanged = false;
            // m_blnLoading makes the SelectedIndexChanged handler return while
            // RefreshListViewItems selects default items. The direct call after it then fills the
            // editors once, for the final selection.
            m_blnLoading = true;
            RefreshListViewItems();
            m_blnLoading = false;
            m_lstConnections_SelectedIndexChanged(this, null);

            LocalizeControl();
        }

        /// <summary>
        /// Wires the list, buttons, editors, checkboxes, Closing and the LanguageService event. The
        /// two proxy editors get their handlers in InitializeComponent instead. Dispose removes
        /// only the LanguageService subscription.
        /// </summary>
        private void RegisterEvents()
        {
            m_lstConnections.SelectedIndexChanged += m_lstConnections_SelectedIndexChanged;
            cmdNew.Click += cmdNew_Click;
            cmdDelete.Click += cmdDelete_Click;
            cmdOk.Click += cmdOk_Click;
            cmdCancel.Click += cmdCancel_Click;
            m_txtLabel.EditValueChanging += m_txtLabel_EditValueChanging;
            m_txtLabel.EditValueChanged += m_txtLabel_EditValueChanged;
            m_txtLabel.Leave += m_txtLabel_Leave;
            m_txtIPAddress.EditValueChanging += m_txtIPAddress_EditValueChanging;
            m_txtIPAddress.EditValueChanged += m_txtIPAddress_EditValueChanged;
            m_txtIPAddress.Leave += m_txtIPAddress_Leave;
            m_txtPortTcp.EditValueChanging += m_txtPortTcp_EditValueChanging;
            m_txtPortTcp.EditValueChanged += m_txtPortTcp_EditValueChanged;
            m_txtPortTcp.Leave += m_txtPortTcp_Leave;
            m_txtPortHttp.EditValueChanging += m_txtPortHttp_EditValueChanging;
            m_txtPortHttp.EditValueChanged += m_txtPortHttp_EditValueChanged;
            m_txtPortHttp.Leave += m_txtPortHttp_Leave;
            m_txtUsername.EditValueChanging += m_txtUsername_EditValueChanging;
            m_txtUsername.EditValueChanged += m_txtUsername_EditValueChanged;
            m_txtUsername.Leave += m_txtUsername_Leave;
            m_txtPassword.EditValueChanging += TxtPassword_EditValueChanging;
            m_txtPassword.EditValueChanged += TxtPassword_EditValueChanged;
            m_txtPassword.Leave += TxtPassword_Leave;
            chkUseProxy.CheckedChanged += chkUseProxy_CheckedChanged;
            chkUnsafe.CheckedChanged += chkUnsafe_CheckedChanged;
            Closing += FrmConnection_Closing;
            LanguageService.LanguageChanged += LanguageService_LanguageChanged;
        }

        /// <summary>
        /// Selects the first item whose Label equals connection.Label, using exact, case-sensitive
        /// string equality. If nothing matches, the selection stays empty and the handler call
        /// clears and disables the editors. A null argument leaves the current selection as it is.
        /// </summary>
        public void SelectConnection(Connection connection)
        {
            if (connection == null)
            {
                return;
            }
            m_lstConnections.SelectedItems.Clear();
            foreach (ListViewItem item in m_lstConnections.Items)
            {
                if (((Connection)item.Tag).Label == connection.Label)
                {
                    item.Selected = true;
                    break;
                }
            }
            m_lstConnections_SelectedIndexChanged(this, null);
        }

        /// <summary>
        /// Delete and the settings group can be used only while an item is selected. The editors
        /// show a Connection only when exactly one item is selected and are blanked otherwise.
        /// Callers set m_bInternalEventCompilance first, because filling the editors raises their
        /// change events.
        /// </summary>
        private void EnableControls()
        {
            if (m_lstConnections.SelectedItems.Count == 0)
            {
                cmdDelete.Enabled = false;
                m_grpSettings.Enabled = false;
            }
            else
            {
                cmdDelete.Enabled = true;
                m_grpSettings.Enabled = true;
            }
            if (m_lstConnections.SelectedItems.Count == 1)
            {
                ShowItemGlobal((Connection)m_lstConnections.SelectedItems[0].Tag);
            }
            else
            {
                ClearControls();
            }
        }

        /// <summary>
        /// Blanks every editor and unchecks both boxes, leaving the list items and their
        /// Connections unchanged.
        /// </summary>
        private void ClearControls()
        {
            m_txtLabel.Text = null;
            m_txtUsername.Text = null;
            m_txtPassword.Text = null;
            m_txtIPAddress.Text = null;
            m_txtPortTcp.Text = null;
            m_txtPortHttp.Text = null;
            chkUnsafe.Checked = false;
            chkUseProxy.Checked = false;
            m_txtProxyServer.Text = null;
            m_txtProxyPort.Text = null;
        }

        /// <summary>
        /// Copies the Connection's fields into the editors. Once events are registered, setting
        /// chkUseProxy here also enables or disables the proxy editors through its CheckedChanged
        /// handler.
        /// </summary>
        private void ShowItemGlobal(Connection connection)
        {
            m_txtLabel.Text = connection.Label;
            m_txtUsername.Text = connection.Username;
            m_txtPassword.Text = connection.Password;
            m_txtIPAddress.Text = connection.ServerIP;
            m_txtPortTcp.Text = connection.ServerPortTcp;
            m_txtPortHttp.Text = connection.ServerPortHttp;
            chkUnsafe.Checked = connection.Unsafe;
            chkUseProxy.Checked = connection.UseProxy;
            m_txtProxyServer.Text = connection.ProxyServerIP;
            m_txtProxyPort.Text = connection.ProxyServerPort;
        }

        /// <summary>
        /// Returns false when Label or ServerIP is empty, or when both ports are empty. One port
        /// alone is enough: ServerPortTcp "5016" with ServerPortHttp "" passes.
        /// </summary>
        private bool IsConnectionValid(ListViewItem item)
        {
            Connection c = (Connection)item.Tag;
            if ((string.IsNullOrEmpty(c.Label) ||
                 string.IsNullOrEmpty(c.ServerIP) ||
                 string.IsNullOrEmpty(c.ServerPortTcp) && string.IsNullOrEmpty(c.ServerPortHttp)))
            {
                return false;
            }
            // The scan stops at the first item that c.Equals. Before that item is reached, any
            // item whose own Equals reports a match with c makes c invalid.
            for (int i = 0; i < m_lstConnections.Items.Count; i++)
            {
                if (c.Equals(m_lstConnections.Items[i].Tag))
                {
                    break;
                }
                if (((Connection)m_lstConnections.Items[i].Tag).Equals(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the items from ClientRegistry.Connections ordered by Label, tags each item with
        /// its Connection, and selects those marked IfDefault. Callers set m_blnLoading first so
        /// these selections do not fill the editors.
        /// </summary>
        private void RefreshListViewItems()
        {
            m_lstConnections.Items.Clear();
            m_lstConnections.SelectedItems.Clear();

            foreach (Connection connection in ClientRegistry.Connections.OrderBy(x => x.Label))
            {
                ListViewItem item = new ListViewItem(connection.Label, 0) { Tag = connection };
                m_lstConnections.Items.Add(item);

                if (connection.IfDefault)
                {
                    item.Selected = true;
                }
            }
        }


        /// <summary>
        /// Rebuilds the stored list from the list view. An item rejected by IsConnectionValid is
        /// dropped without a message. IfDefault mirrors the selection, and because the list has
        /// MultiSelect off, at most one saved connection ends up as the default.
        /// </summary>
        private void SaveSettingGlobal()
        {
            List<Connection> connections = new List<Connection>();
            foreach (ListViewItem item in m_lstConnections.Items)
            {
                if (IsConnectionValid(item))
                {
                    Connection connection = (Connection)item.Tag;
                    connection.IfDefault = item.Selected;
                    connections.Add(connection);
                }
            }

            // The registry list is replaced before SaveConnections persists it. A Connection
            // skipped above, such as one with an empty Label, is gone after saving.
            ClientRegistry.Connections = connections.ToArray();
            ClientRegistry.SaveConnections();
        }

        /// <summary>
        /// Returns null when nothing is selected. With MultiSelect off, SelectedItems holds at most
        /// one item, so index 0 is the selection.
        /// </summary>
        private Connection currentConnection
        {
            get
            {
                if (m_lstConnections.SelectedItems.Count == 0)
                {
                    return null;
                }
                return m_lstConnections.SelectedItems[0].Tag as Connection;
            }
        }

        /// <summary>
        /// A write-only property. It changes the text shown for the selected item and does nothing
        /// when no item is selected; the caller updates the Connection itself separately.
        /// </summary>
        private string currentConnectionText
        {
            set
            {
                if (m_lstConnections.SelectedItems.Count == 0)
                {
                    return;
                }
                m_lstConnections.SelectedItems[0].Text = value;
            }
        }

        /// <summary>
        /// Builds a separate Connection from the trimmed editor contents so the Leave handlers can
        /// compare it with stored items. It is not added to the list or tied to any item.
        /// </summary>
        private Connection newItemGlobal()
        {
            string strLabel = m_txtLabel.Text.Trim();
            string strUsername = m_txtUsername.Text.Trim();
            string strPassword = m_txtPassword.Text.Trim();
            string strServerIP = m_txtIPAddress.Text.Trim();
            string strServerPortTcp = m_txtPortTcp.Text.Trim();
            string strServerPortHttp = m_txtPortHttp.Text.Trim();
            bool unsafeMode = chkUnsafe.Checked;
            bool blnUseProxy = chkUseProxy.Checked;
            string strProxyIP = m_txtProxyServer.Text.Trim();
            string strProxyPort = m_txtProxyPort.Text.Trim();
            return new Connection(strLabel, strUsername, strPassword, strServerIP, strServerPortTcp, strServerPortHttp, unsafeMode, blnUseProxy, strProxyIP, strProxyPort);
        }

        #region Dispose

        /// <summary>
        /// Unsubscribing stops LanguageService from calling LocalizeControl on a disposed form.
        /// m_components owns the image list and the look-and-feel component created in
        /// InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LanguageService.LanguageChanged -= LanguageService_LanguageChanged;
                m_components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer m_components;

        /// <summary>
        /// Holds the designer layout. m_lstConnections has MultiSelect off, which the selection
        /// code relies on. The proxy editors start disabled and are the only editors whose change
        /// handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            m_components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmConnection));
            lblTitle = new LabelControl();
            picConnection = new PictureBox();
            m_txtProxyPort = new TextEdit();
            lblPortHttp = new LabelControl();
            m_txtPortHttp = new TextEdit();
            m_txtLabel = new TextEdit();
            lblLabel = new LabelControl();
            m_txtPortTcp = new TextEdit();
            lblPortTcp = new LabelControl();
            m_txtIPAddress = new TextEdit();
            lblIPAddress = new LabelControl();
            m_txtUsername = new TextEdit();
            lblPassword = new LabelControl();
            lblUsername = new LabelControl();
            m_txtProxyServer = new TextEdit();
            lblProxyPort = new LabelControl();
            m_txtPassword = new TextEdit();
            lblProxyServer = new LabelControl();
            cmdNew = new SimpleButton();
            cmdDelete = new SimpleButton();
            m_lstConnections = new ListView();
            colLabel = new ColumnHeader();
            imgSmallIcons = new ImageList(m_components);
            cmdOk = new SimpleButton();
            cmdCancel = new SimpleButton();
            defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(m_components);
            m_grpList = new GroupControl();
            m_grpSettings = new GroupControl();
            chkUnsafe = new CheckEdit();
            chkUseProxy = new CheckEdit();
            ((System.ComponentModel.ISupportInitialize)picConnection).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtProxyPort.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtPortHttp.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtLabel.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtPortTcp.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtIPAddress.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtUsername.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtProxyServer.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_txtPassword.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)m_grpList).BeginInit();
            m_grpList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)m_grpSettings).BeginInit();
            m_grpSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)chkUnsafe.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)chkUseProxy.Properties).BeginInit();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblTitle.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            lblTitle.Location = new System.Drawing.Point(93, 24);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new System.Drawing.Size(427, 26);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "lblTitle";
            // 
            // picConnection
            // 
            picConnection.Image = (System.Drawing.Image)resources.GetObject("picConnection.Image");
            picConnection.Location = new System.Drawing.Point(44, 17);
            picConnection.Name = "picConnection";
            picConnection.Size = new System.Drawing.Size(32, 32);
            picConnection.SizeMode = PictureBoxSizeMode.AutoSize;
            picConnection.TabIndex = 1;
            picConnection.TabStop = false;
            // 
            // m_txtProxyPort
            // 
            m_txtProxyPort.EditValue = "";
            m_txtProxyPort.Enabled = false;
            m_txtProxyPort.Location = new System.Drawing.Point(143, 284);
            m_txtProxyPort.Name = "m_txtProxyPort";
            m_txtProxyPort.Size = new System.Drawing.Size(142, 20);
            m_txtProxyPort.TabIndex = 16;
            m_txtProxyPort.EditValueChanged += m_txtProxyPort_EditValueChanged;
            // 
            // lblPortHttp
            // 
            lblPortHttp.Location = new System.Drawing.Point(21, 191);
            lblPortHttp.Name = "lblPortHttp";
            lblPortHttp.Size = new System.Drawing.Size(52, 13);
            lblPortHttp.TabIndex = 10;
            lblPortHttp.Text = "HTTP Port:";
            // 
            // m_txtPortHttp
            // 
            m_txtPortHttp.EditValue = "";
            m_txtPortHttp.Location = new System.Drawing.Point(108, 188);
            m_txtPortHttp.Name = "m_txtPortHttp";
            m_txtPortHttp.Size = new System.Drawing.Size(177, 20);
            m_txtPortHttp.TabIndex = 11;
            // 
            // m_txtLabel
            // 
            m_txtLabel.EditValue = "";
            m_txtLabel.Location = new System.Drawing.Point(108, 38);
            m_txtLabel.Name = "m_txtLabel";
            m_txtLabel.Size = new System.Drawing.Size(177, 20);
            m_txtLabel.TabIndex = 1;
            // 
            // lblLabel
            // 
            lblLabel.Location = new System.Drawing.Point(21, 41);
            lblLabel.Name = "lblLabel";
            lblLabel.Size = new System.Drawing.Size(29, 13);
            lblLabel.TabIndex = 0;
            lblLabel.Text = "Label:";
            // 
            // m_txtPortTcp
            // 
            m_txtPortTcp.EditValue = "";
            m_txtPortTcp.Location = new System.Drawing.Point(108, 158);
            m_txtPortTcp.Name = "m_txtPortTcp";
            m_txtPortTcp.Size = new System.Drawing.Size(177, 20);
            m_txtPortTcp.TabIndex = 9;
            // 
            // lblPortTcp
            // 
            lblPortTcp.Location = new System.Drawing.Point(21, 161);
            lblPortTcp.Name = "lblPortTcp";
            lblPortTcp.Size = new System.Drawing.Size(46, 13);
            lblPortTcp.TabIndex = 8;
            lblPortTcp.Text = "TCP Port:";
            // 
            // m_txtIPAddress
            // 
            m_txtIPAddress.EditValue = "";
            m_txtIPAddress.Location = new System.Drawing.Point(108, 128);
            m_txtIPAddress.Name = "m_txtIPAddress";
            m_txtIPAddress.Size = new System.Drawing.Size(177, 20);
            m_txtIPAddress.TabIndex = 7;
            // 
            // lblIPAddress
            // 
            lblIPAddress.Location = new System.Drawing.Point(21, 131);
            lblIPAddress.Name = "lblIPAddress";
            lblIPAddress.Size = new System.Drawing.Size(49, 13);
            lblIPAddress.TabIndex = 6;
            lblIPAddress.Text = "Server IP:";
            // 
            // m_txtUsername
            // 
            m_txtUsername.EditValue = "";
            m_txtUsername.Location = new System.Drawing.Point(108, 68);
            m_txtUsername.Name = "m_txtUsername";
            m_txtPassword.Properties.PasswordChar = '*';
            m_txtUsername.Size = new System.Drawing.Size(177, 20);
            m_txtUsername.TabIndex = 3;
            // 
            // lblPassword
            // 
            lblPassword.Location = new System.Drawing.Point(21, 101);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new System.Drawing.Size(50, 13);
            lblPassword.TabIndex = 4;
            lblPassword.Text = "Password:";
            // 
            // lblUsername
            // 
            lblUsername.Location = new System.Drawing.Point(21, 71);
            lblUsername.Name = "lblUsername";
            lblUsername.Size = new System.Drawing.Size(69, 13);
            lblUsername.TabIndex = 2;
            lblUsername.Text = "Username:";
            // 
            // m_txtProxyServer
            // 
            m_txtProxyServer.EditValue = "";
            m_txtProxyServer.Enabled = false;
            m_txtProxyServer.Location = new System.Drawing.Point(143, 254);
            m_txtProxyServer.Name = "m_txtProxyServer";
            m_txtProxyServer.Size = new System.Drawing.Size(142, 20);
            m_txtProxyServer.TabIndex = 14;
            m_txtProxyServer.EditValueChanged += m_txtProxyServer_EditValueChanged;
            // 
            // lblProxyPort
            // 
            lblProxyPort.Location = new System.Drawing.Point(21, 287);
            lblProxyPort.Name = "lblProxyPort";
            lblProxyPort.Size = new System.Drawing.Size(89, 13);
            lblProxyPort.TabIndex = 15;
            lblProxyPort.Text = "Proxy Server Port:";
            // 
            // m_txtPassword
            // 
            m_txtPassword.EditValue = "";
            m_txtPassword.Location = new System.Drawing.Point(108, 98);
            m_txtPassword.Name = "m_txtPassword";
            m_txtPassword.Size = new System.Drawing.Size(177, 20);
            m_txtPassword.TabIndex = 5;
            // 
            // lblProxyServer
            // 
            lblProxyServer.Location = new System.Drawing.Point(21, 257);
            lblProxyServer.Name = "lblProxyServer";
            lblProxyServer.Size = new System.Drawing.Size(79, 13);
            lblProxyServer.TabIndex = 13;
            lblProxyServer.Text = "Proxy Server IP:";
            // 
            // cmdNew
            // 
            cmdNew.Appearance.BackColor = System.Drawing.Color.White;
            cmdNew.Appearance.Options.UseBackColor = true;
            cmdNew.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            cmdNew.Image = (System.Drawing.Image)resources.GetObject("cmdNew.Image");
            cmdNew.Location = new System.Drawing.Point(22, 324);
            cmdNew.Name = "cmdNew";
            cmdNew.Size = new System.Drawing.Size(75, 26);
            cmdNew.TabIndex = 1;
            cmdNew.Text = "Add";
            // 
            // cmdDelete
            // 
            cmdDelete.Appearance.BackColor = System.Drawing.Color.White;
            cmdDelete.Appearance.Options.UseBackColor = true;
            cmdDelete.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            cmdDelete.Image = (System.Drawing.Image)resources.GetObject("cmdDelete.Image");
            cmdDelete.Location = new System.Drawing.Point(106, 324);
            cmdDelete.Name = "cmdDelete";
            cmdDelete.Size = new System.Drawing.Size(72, 26);
            cmdDelete.TabIndex = 2;
            cmdDelete.Text = "Delete";
            // 
            // m_lstConnections
            // 
            m_lstConnections.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_lstConnections.BorderStyle = BorderStyle.None;
            m_lstConnections.Columns.AddRange(new ColumnHeader[] { colLabel });
            m_lstConnections.HeaderStyle = ColumnHeaderStyle.None;
            m_lstConnections.HideSelection = false;
            m_lstConnections.Location = new System.Drawing.Point(5, 25);
            m_lstConnections.MultiSelect = false;
            m_lstConnections.Name = "m_lstConnections";
            m_lstConnections.Size = new System.Drawing.Size(190, 290);
            m_lstConnections.SmallImageList = imgSmallIcons;
            m_lstConnections.Sorting = SortOrder.Ascending;
            m_lstConnections.TabIndex = 0;
            m_lstConnections.UseCompatibleStateImageBehavior = false;
            m_lstConnections.View = View.Details;
            // 
            // colLabel
            // 
            colLabel.Width = 166;
            // 
            // imgSmallIcons
            // 
            imgSmallIcons.ImageStream = (ImageListStreamer)resources.GetObject("imgSmallIcons.ImageStream");
            imgSmallIcons.TransparentColor = System.Drawing.Color.Transparent;
            imgSmallIcons.Images.SetKeyName(0, "");
            // 
            // cmdOk
            // 
            cmdOk.Appearance.BackColor = System.Drawing.Color.White;
            cmdOk.Appearance.Options.UseBackColor = true;
            cmdOk.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            cmdOk.Location = new System.Drawing.Point(174, 455);
            cmdOk.Name = "cmdOk";
            cmdOk.Size = new System.Drawing.Size(100, 26);
            cmdOk.TabIndex = 3;
            cmdOk.Text = "OK";
            // 
            // cmdCancel
            // 
            cmdCancel.Appearance.BackColor = System.Drawing.Color.White;
            cmdCancel.Appearance.Options.UseBackColor = true;
            cmdCancel.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new System.Drawing.Point(289, 455);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new System.Drawing.Size(100, 26);
            cmdCancel.TabIndex = 4;
            cmdCancel.Text = "Cancel";
            // 
            // defaultLookAndFeel
            // 
            defaultLookAndFeel.LookAndFeel.SkinName = "Money Twins";
            // 
            // m_grpList
            // 
            m_grpList.Controls.Add(m_lstConnections);
            m_grpList.Controls.Add(cmdNew);
            m_grpList.Controls.Add(cmdDelete);
            m_grpList.Location = new System.Drawing.Point(19, 77);
            m_grpList.Name = "m_grpList";
            m_grpList.Size = new System.Drawing.Size(200, 362);
            m_grpList.TabIndex = 1;
            m_grpList.Text = "Label List";
            // 
            // m_grpSettings
            // 
            m_grpSettings.Controls.Add(chkUnsafe);
            m_grpSettings.Controls.Add(chkUseProxy);
            m_grpSettings.Controls.Add(m_txtProxyPort);
            m_grpSettings.Controls.Add(lblUsername);
            m_grpSettings.Controls.Add(m_txtProxyServer);
            m_grpSettings.Controls.Add(lblProxyServer);
            m_grpSettings.Controls.Add(lblProxyPort);
            m_grpSettings.Controls.Add(lblLabel);
            m_grpSettings.Controls.Add(lblPortHttp);
            m_grpSettings.Controls.Add(m_txtLabel);
            m_grpSettings.Controls.Add(m_txtPortHttp);
            m_grpSettings.Controls.Add(lblPassword);
            m_grpSettings.Controls.Add(m_txtUsername);
            m_grpSettings.Controls.Add(m_txtPassword);
            m_grpSettings.Controls.Add(lblIPAddress);
            m_grpSettings.Controls.Add(m_txtIPAddress);
            m_grpSettings.Controls.Add(lblPortTcp);
            m_grpSettings.Controls.Add(m_txtPortTcp);
            m_grpSettings.Location = new System.Drawing.Point(235, 77);
            m_grpSettings.Name = "m_grpSettings";
            m_grpSettings.Size = new System.Drawing.Size(307, 362);
            m_grpSettings.TabIndex = 2;
            m_grpSettings.Text = "On Selected Label";
            // 
            // chkUnsafe
            // 
            chkUnsafe.Location = new System.Drawing.Point(19, 325);
            chkUnsafe.Name = "chkUnsafe";
            chkUnsafe.Properties.Caption = "Allow non-secure http connection";
            chkUnsafe.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            chkUnsafe.Size = new System.Drawing.Size(266, 19);
            chkUnsafe.TabIndex = 17;
            //
            // chkUseProxy
            // 
            chkUseProxy.Location = new System.Drawing.Point(19, 228);
            chkUseProxy.Name = "chkUseProxy";
            chkUseProxy.Properties.Caption = "Use Proxy Server";
            chkUseProxy.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            chkUseProxy.Size = new System.Drawing.Size(266, 19);
            chkUseProxy.TabIndex = 12;
            //
            // FrmConnection
            // 
            AcceptButton = cmdOk;
            AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            CancelButton = cmdCancel;
            ClientSize = new System.Drawing.Size(563, 497);
            Controls.Add(m_grpSettings);
            Controls.Add(m_grpList);
            Controls.Add(cmdCancel);
            Controls.Add(cmdOk);
            Controls.Add(picConnection);
            Controls.Add(lblTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmConnection";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Login";
            ((System.ComponentModel.ISupportInitialize)picConnection).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtProxyPort.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtPortHttp.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtLabel.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtPortTcp.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtIPAddress.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtUsername.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtProxyServer.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_txtPassword.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)m_grpList).EndInit();
            m_grpList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)m_grpSettings).EndInit();
            m_grpSettings.ResumeLayout(false);
            m_grpSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)chkUnsafe.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)chkUseProxy.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private LabelControl lblTitle;
        private PictureBox picConnection;
        private ListView m_lstConnections;
        private LabelControl lblLabel;
        private TextEdit m_txtProxyPort;
        private SimpleButton cmdNew;
        private SimpleButton cmdDelete;
        private LabelControl lblPortHttp;
        private TextEdit m_txtPortHttp;
        private TextEdit m_txtLabel;
        private ImageList imgSmallIcons;
        private ColumnHeader colLabel;
        private SimpleButton cmdOk;
        private SimpleButton cmdCancel;
        private TextEdit m_txtPortTcp;
        private LabelControl lblProxyPort;
        private TextEdit m_txtIPAddress;
        private LabelControl lblIPAddress;
        private TextEdit m_txtUsername;
        private LabelControl lblPassword;
        private LabelControl lblUsername;
        private TextEdit m_txtProxyServer;
        private LabelControl lblProxyServer;
        private TextEdit m_txtPassword;
        private LabelControl lblPortTcp;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;
        private GroupControl m_grpList;
        private GroupControl m_grpSettings;
        private CheckEdit chkUseProxy;
        private CheckEdit chkUnsafe;
        /// <summary>
        /// True while code, not the user, fills the editors. Every write-back handler returns early
        /// while it is set.
        /// </summary>
        private bool m_bInternalEventCompilance;
        /// <summary>
        /// Set by any user edit, add or delete. FrmConnection_Closing asks to save or discard while
        /// it is true, and cmdOk_Click clears it before closing.
        /// </summary>
        private bool m_bSettingsChanged;
        /// <summary>
        /// True only while LoadSettings refills the list, so m_lstConnections_SelectedIndexChanged
        /// ignores the selections made there.
        /// </summary>
        private bool m_blnLoading;


        /// <summary>
        /// Every programmatic fill of the editors runs with m_bInternalEventCompilance set, so the
        /// EditValueChanged and CheckedChanged handlers don't write the shown values back into the
        /// Connection or mark the settings as changed. LoadSettings and SelectConnection call it
        /// too, besides picking a list item.
        /// </summary>
        private void m_lstConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_blnLoading)
            {
                return;
            }
            m_bInternalEventCompilance = true;
            EnableControls();
            m_bInternalEventCompilance = false;
        }

        /// <summary>
        /// Adds an unsaved Connection with localized defaults and selects it for editing. The ports
        /// come from a two-line file in the directory WindowsInstaller reports for the named
        /// service: the first line is TCP, the second HTTP. A value of -1 marks a port not read, so
        /// 5016 and 80 are used instead. If the first line parses to 6000 and the second throws,
        /// TCP becomes 6000 and HTTP 80.
        /// </summary>
        private void cmdNew_Click(object sender, EventArgs e)
        {
            int httpPort = -1, tcpPort = -1;

            try
            {
                string connectionFile = Path.Combine(new WindowsInstaller().GetWindowsServicePath("ClientServer"), "altova.dat");
                if (File.Exists(connectionFile))
                {
                    // Environment.NewLine is mapped to \n so the split gives one entry per line. A
                    // missing line or non-numeric text throws, is logged below, and leaves the
                    // remaining port at -1.
                    string[] ports = File.ReadAllText(connectionFile).Replace(Environment.NewLine, "\n").Split('\n');
                    tcpPort = Convert.ToInt32(ports[0]);
                    httpPort = Convert.ToInt32(ports[1]);
                }
            }
            catch (Exception exception)
            {
                Logger.LogError(exception, "Login: Error Reading Connection File");
            }

            Connection newConn = new Connection
            {
                Label = LanguageService.GetString("login_new_connection_label"),
                Username = LanguageService.GetString("user").ToLower() + "@peldebex",
                Password = LanguageService.GetString("password").ToLower() + "@peldebex",
                ServerIP = LanguageService.GetString("login_local_default"),
                ServerPortTcp = (tcpPort == -1 ? "5016" : tcpPort.ToString()),
                ServerPortHttp = (httpPort == -1 ? "80" : httpPort.ToString()),
                UseProxy = false,
                ProxyServerIP = LanguageService.GetString("login_proxy_default"),
                ProxyServerPort = LanguageService.GetString("login_proxy_port_default"),
                Unsafe = false
            };

            // Selecting the new item raises SelectedIndexChanged, which fills the editors from
            // newConn with the guard flag set. The label editor then gets focus.
            ListViewItem newItem = new ListViewItem(LanguageService.GetString("login_new_connection_label"), 0) { Tag = newConn };
            m_lstConnections.Items.Add(newItem);
            m_lstConnections.SelectedItems.Clear();
            newItem.Selected = true;
            newItem.Focused = true;
            m_txtLabel.Focus();
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// Asks for confirmation naming the label in the editor, removes the selected item, then
        /// selects the first remaining item so the editors show it, or blanks them when the list is
        /// empty. Delete is enabled only with a selection, so SelectedItems[0] exists. Only the
        /// list view changes here; the registry changes when the list is saved.
        /// </summary>
        private void cmdDelete_Click(object sender, EventArgs e)
        {
            if (
                PELDEBEXMessageBox.Show(this, LanguageService.GetString("login_delete_confirm", LanguageService.GetString("login_connection").ToLower(), m_txtLabel.EditValue as string),
                    LanguageService.GetString("delete_connection_title"), MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }
            m_lstConnections.Items.Remove(m_lstConnections.SelectedItems[0]);
            if (m_lstConnections.Items.Count != 0)
            {
                m_lstConnections.Items[0].Selected = true;
                m_lstConnections.Items[0].Focused = true;
            }
            else
            {
                ClearControls();
            }
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// Rejects any label containing a semicolon. A warning is shown and e.Cancel keeps the
        /// previous text, so typing ";" after "a" leaves "a". A null new value passes.
        /// </summary>
        private void m_txtLabel_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            if (e.NewValue == null)
            {
                return;
            }
            if (((string)e.NewValue).IndexOf(';') != -1)
            {
                string strMsg = LanguageService.GetString("semicolon_label_warning");
                string strTitle = LanguageService.GetString("connection_label_title");
                PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Stores the trimmed label both in the selected Connection and as the item's text, so the
        /// list follows typing. For example, "  Office " is stored and shown as "Office".
        /// </summary>
        private void m_txtLabel_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            string newLabel = ((string)m_txtLabel.EditValue).Trim();
            currentConnection.Label = newLabel;
            currentConnectionText = newLabel;
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// The empty and duplicate checks only warn. Focus still moves on and the value stays, so a
        /// blank or repeated label can still reach SaveSettingGlobal, where IsConnectionValid filters
        /// it.
        /// </summary>
        private void m_txtLabel_Leave(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            if (m_lstConnections.SelectedItems.Count == 0)
            {
                return;
            }
            // duplicate test
            if (m_txtLabel.EditValue == null || ((string)m_txtLabel.EditValue).Trim() == string.Empty)
            {
                string strMsg = LanguageService.GetString("non_empty_label_warning");
                string strTitle = LanguageService.GetString("connection_label_title");
                PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string strLabel = ((string)m_txtLabel.EditValue).Trim();
            // The comparison ignores case, so "Office" and "office" count as duplicates. The
            // selected item itself is skipped by comparing against SelectedIndices[0].
            for (int i = 0; i < m_lstConnections.Items.Count; i++)
            {
                if (i != m_lstConnections.SelectedIndices[0])
                {
                    Connection c = (Connection)m_lstConnections.Items[i].Tag;
                    if (string.Compare(c.Label, strLabel, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        string strMsg = LanguageService.GetString("duplicate_label_warning", LanguageService.GetString("login_connection").ToLower(), c.Label);
                        string strTitle = LanguageService.GetString("connection_label_title");
                        PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }

        private void m_txtIPAddress_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
        }

        /// <summary>
        /// Like the other EditValueChanged handlers, it skips fills made in code, stores the
        /// trimmed text in the matching field of the selected Connection, and marks the settings
        /// changed.
        /// </summary>
        private void m_txtIPAddress_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            string newIP = ((string)m_txtIPAddress.EditValue).Trim();
            currentConnection.ServerIP = newIP;
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// Warns when the server IP is blank. Otherwise it compares a Connection built from all
        /// editors with every other item's Connection through Equals and warns on the first match.
        /// Neither warning keeps focus or changes the value.
        /// </summary>
        private void m_txtIPAddress_Leave(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            if (m_lstConnections.SelectedItems.Count == 0)
            {
                return;
            }
            // duplicate test
            if (m_txtIPAddress.EditValue == null || ((string)m_txtIPAddress.EditValue).Trim() == string.Empty)
            {
                string strMsg = LanguageService.GetString("non_empty_ip_warning");
                string strTitle = LanguageService.GetString("connection_ip_title");
                PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            for (int i = 0; i < m_lstConnections.Items.Count; i++)
            {
                if (i != m_lstConnections.SelectedIndices[0])
                {
                    Connection c = (Connection)m_lstConnections.Items[i].Tag;
                    if (newItemGlobal().Equals(c))
                    {
                        string strMsg = LanguageService.GetString("duplicate_conn_label_name");
                        string strTitle = LanguageService.GetString("duplicate_connection_title");
                        PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }

        private void m_txtPortTcp_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
        }

        /// <summary>
        /// Ports are kept as trimmed text and are not parsed here.
        /// </summary>
        private void m_txtPortTcp_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            string newPort = ((string)m_txtPortTcp.EditValue).Trim();
            currentConnection.ServerPortTcp = newPort;
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// A blank TCP port ends the check without a warning, unlike a blank IP, because
        /// IsConnectionValid accepts a connection with only one port filled. Otherwise the full
        /// editor contents are compared with the other items, as when leaving the IP editor.
        /// </summary>
        private void m_txtPortTcp_Leave(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            if (m_lstConnections.SelectedItems.Count == 0)
            {
                return;
            }
            // duplicate test
            if (m_txtPortTcp.EditValue == null || ((string)m_txtPortTcp.EditValue).Trim() == string.Empty)
            {
                return;
            }
            for (int i = 0; i < m_lstConnections.Items.Count; i++)
            {
                if (i != m_lstConnections.SelectedIndices[0])
                {
                    Connection c = (Connection)m_lstConnections.Items[i].Tag;
                    if (newItemGlobal().Equals(c))
                    {
                        string strMsg = LanguageService.GetString("duplicate_conn_label_name");
                        string strTitle = LanguageService.GetString("duplicate_connection_title");
                        PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }

        private void m_txtPortHttp_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
        }

        private void m_txtPortHttp_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            string newPort = ((string)m_txtPortHttp.EditValue).Trim();
            currentConnection.ServerPortHttp = newPort;
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// Runs the same check as for the TCP port. A blank value returns silently, and a duplicate
        /// of the full editor contents only triggers a warning.
        /// </summary>
        private void m_txtPortHttp_Leave(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            if (m_lstConnections.SelectedItems.Count == 0)
            {
                return;
            }
            // duplicate test
            if (m_txtPortHttp.EditValue == null || ((string)m_txtPortHttp.EditValue).Trim() == string.Empty)
            {
                return;
            }
            for (int i = 0; i < m_lstConnections.Items.Count; i++)
            {
                if (i != m_lstConnections.SelectedIndices[0])
                {
                    Connection c = (Connection)m_lstConnections.Items[i].Tag;
                    if (newItemGlobal().Equals(c))
                    {
                        string strMsg = LanguageService.GetString("duplicate_conn_label_name");
                        string strTitle = LanguageService.GetString("duplicate_connection_title");
                        PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }

        private void m_txtUsername_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
        }

        private void m_txtUsername_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            string newUsername = ((string)m_txtUsername.EditValue).Trim();
            currentConnection.Username = newUsername;
            m_bSettingsChanged = true;
        }

        private void m_txtUsername_Leave(object sender, EventArgs e)
        {
        }

        private void TxtPassword_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
        }

        private void TxtPassword_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            // The password is trimmed like the other fields, so leading or trailing spaces typed
            // into it are not stored.
            string newPassword = ((string)m_txtPassword.EditValue).Trim();
            currentConnection.Password = newPassword;
            m_bSettingsChanged = true;
        }

        private void TxtPassword_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Saves first, then clears m_bSettingsChanged so the Closing handler lets the form close
        /// without asking. DialogResult OK tells the caller the list was saved.
        /// </summary>
        private void cmdOk_Click(object sender, EventArgs e)
        {
            SaveSettingGlobal();
            DialogResult = DialogResult.OK;
            m_bSettingsChanged = false;
            Close();
        }

        /// <summary>
        /// Closing still passes through FrmConnection_Closing, which offers to save when there are
        /// unsaved changes.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// With unsaved changes, the answer decides the outcome: Cancel keeps the form open, Yes
        /// saves and closes with OK, and No closes with Cancel without saving. Without changes, the
        /// form closes with whatever DialogResult was already set.
        /// </summary>
        private void FrmConnection_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_bSettingsChanged)
            {
                string strMsg = LanguageService.GetString("settings_changed_discard", LanguageService.GetString("login_connection").ToLower());
                string strTitle = LanguageService.GetString("settings_warning_title");
                DialogResult result = PELDEBEXMessageBox.Show(this, strMsg, strTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (result == DialogResult.Yes)
                {
                    SaveSettingGlobal();
                    DialogResult = DialogResult.OK;
                    return;
                }
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Stores the checkbox state in the selected Connection, guarded the same way as the editor
        /// handlers.
        /// </summary>
        private void chkUnsafe_CheckedChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            currentConnection.Unsafe = chkUnsafe.Checked;
            m_bSettingsChanged = true;
        }

        private void chkUseProxy_CheckedChanged(object sender, EventArgs e)
        {
            // The enabled state is set before the guard, so fills made in code on a selection
            // change also enable or disable the proxy editors to match the Connection shown.
            m_txtProxyServer.Enabled = m_txtProxyPort.Enabled = chkUseProxy.Checked;
            if (m_bInternalEventCompilance)
            {
                return;
            }
            currentConnection.UseProxy = chkUseProxy.Checked;
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// This handler and the proxy port one are attached in InitializeComponent, so they already
        /// exist during LoadSettings. They rely on m_bInternalEventCompilance to skip the first
        /// fill.
        /// </summary>
        private void m_txtProxyServer_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            string newProxyIP = ((string)m_txtProxyServer.EditValue).Trim();
            currentConnection.ProxyServerIP = newProxyIP;
            m_bSettingsChanged = true;
        }

        private void m_txtProxyPort_EditValueChanged(object sender, EventArgs e)
        {
            if (m_bInternalEventCompilance)
            {
                return;
            }
            string newProxyPort = ((string)m_txtProxyPort.EditValue).Trim();
            currentConnection.ProxyServerPort = newProxyPort;
            m_bSettingsChanged = true;
        }

        /// <summary>
        /// The event may arrive off the UI thread, so BeginInvoke queues LocalizeControl on the
        /// form's thread instead of touching the controls directly. The culture argument is not
        /// used; the texts come from LanguageService.GetString.
        /// </summary>
        private void LanguageService_LanguageChanged(object sender, string cultInfo)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(LocalizeControl));
                return;
            }
            LocalizeControl();
        }

        /// <summary>
        /// Replaces the captions of every label, button, group and checkbox, plus the window title,
        /// with text for the current language. It runs at the end of LoadSettings and on each
        /// language change, so the designer texts are replaced once the form is built.
        /// </summary>
        private void LocalizeControl()
        {
            chkUnsafe.Properties.Caption = LanguageService.GetString("connection_unsafe");
            chkUseProxy.Properties.Caption = LanguageService.GetString("labelFrmGlobalSettingsLabelProxyServer");
            lblTitle.Text = LanguageService.GetString("lblTitle");
            lblProxyServer.Text = LanguageService.GetString("login_proxy_server_ip");
            lblLabel.Text = LanguageService.GetString("login_connection_label");
            lblPortHttp.Text = LanguageService.GetString("login_http_port");
            lblUsername.Text = LanguageService.GetString("login_username");
            lblPassword.Text = LanguageService.GetString("login_password");
            lblProxyPort.Text = LanguageService.GetString("login_proxy_server_port");
            lblIPAddress.Text = LanguageService.GetString("login_ip_address");
            lblPortTcp.Text = LanguageService.GetString("login_tcp_port");
            cmdOk.Text = LanguageService.GetString("cmdOk");
            cmdCancel.Text = LanguageService.GetString("cancel");
            cmdNew.Text = LanguageService.GetString("add_new");
            cmdDelete.Text = LanguageService.GetString("delete_connection");
            m_grpList.Text = LanguageService.GetString("login_label_list");
            m_grpSettings.Text = LanguageService.GetString("login_on_selected_label");
            Text = LanguageService.GetString("user_signin_to_title");
        }

        #endregion
    }
}
