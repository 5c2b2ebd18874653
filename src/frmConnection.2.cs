/*
 * Lets the user edit the list of saved server connections held by ClientRegistry and write it
 * back. The constructor loads ClientRegistry.Connections into a single-select, label-sorted list
 * view, and each item keeps its Connection object in Tag. Selecting an item copies that object
 * into the edit fields. Each edit handler writes its change straight into the selected Connection
 * and sets m_ifModified, while m_ifSelectedIndexChanged stops these handlers while the form fills
 * the fields itself. OK, or answering Yes when closing with unsaved changes, saves the valid
 * entries and marks the selected one as the default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using log4net;

using PELDEBEX.Utils.Win32;
using PELDEBEX.Library.FormLibrary;

using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Login.Startup
{
    /// <summary>
    /// Fixed-size dialog with a connection list on the left and the selected connection's settings
    /// on the right, centred on its parent.
    /// </summary>
    public class frmConnection : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Used only to log failures while reading the port file when a connection is added.
        /// </summary>
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Lets changeUILanguage be posted to the UI thread with BeginInvoke when the language
        /// event arrives on another thread.
        /// </summary>
        private delegate void changeUILanguageDlg();

        /// <summary>
        /// True only while the selection handler runs setStates. Every edit handler returns early
        /// while it is set, so filling or clearing the fields is not written back into a Connection
        /// and does not count as a user edit.
        /// </summary>
        private bool m_ifSelectedIndexChanged;
        /// <summary>
        /// Set by add, remove and every accepted edit, and cleared only by OK.
        /// frmConnection_Closing reads it to decide whether to offer saving.
        /// </summary>
        private bool m_ifModified;
        /// <summary>
        /// True only during loadSettings, so selection events raised while items are added and
        /// preselected are ignored. initControls then calls the selection handler once itself.
        /// </summary>
        private bool m_ifLoading;

        /// <summary>
        /// The order matters. The controls must exist before initControls loads data, and the
        /// handlers in initEvents are attached only afterwards, so the first fill of the fields
        /// does not trigger them.
        /// </summary>
        public frmConnection()
        {
            InitializeComponent();
            initControls();
            initEvents();
        }

        /// <summary>
        /// Loads the list with m_ifLoading set, then calls the selection handler directly. If an
        /// entry was preselected as default, its values are shown. If none was, the fields are
        /// cleared and the Remove button and the settings group are disabled. Translated texts are
        /// applied last.
        /// </summary>
        private void initControls()
        {
            m_ifSelectedIndexChanged = false;
            m_ifModified = false;
            m_ifLoading = true;
            loadSettings();
            m_ifLoading = false;
            m_lvwConnections_SelectedIndexChanged(this, null);
            changeUILanguage();
        }

        /// <summary>
        /// Wires the runtime handlers. The two proxy text boxes get their EditValueChanged handlers
        /// in InitializeComponent instead. The language subscription is removed again in Dispose.
        /// </summary>
        private void initEvents()
        {
            m_lvwConnections.SelectedIndexChanged += new System.EventHandler(m_lvwConnections_SelectedIndexChanged);
            m_cmdAdd.Click += new System.EventHandler(m_cmdAdd_Click);
            m_cmdRemove.Click += new System.EventHandler(m_cmdRemove_Click);
            m_cmdOK.Click += new System.EventHandler(m_cmdOK_Click);
            m_cmdCancel.Click += new System.EventHandler(m_cmdCancel_Click);
            m_txtLabel.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(m_txtLabel_EditValueChanging);
            m_txtLabel.EditValueChanged += new System.EventHandler(m_txtLabel_EditValueChanged);
            m_txtLabel.Leave += new System.EventHandler(m_txtLabel_Leave);
            m_txtServerIP.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(m_txtServerIP_EditValueChanging);
            m_txtServerIP.EditValueChanged += new System.EventHandler(m_txtServerIP_EditValueChanged);
            m_txtServerIP.Leave += new System.EventHandler(m_txtServerIP_Leave);
            m_txtServerPortTcp.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(m_txtServerPortTcp_EditValueChanging);
            m_txtServerPortTcp.EditValueChanged += new System.EventHandler(m_txtServerPortTcp_EditValueChanged);
            m_txtServerPortTcp.Leave += new EventHandler(m_txtServerPortTcp_Leave);
            m_txtServerPortHttp.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(m_txtServerPortHttp_EditValueChanging);
            m_txtServerPortHttp.EditValueChanged += new System.EventHandler(m_txtServerPortHttp_EditValueChanged);
            m_txtServerPortHttp.Leave += new EventHandler(m_txtServerPortHttp_Leave);
            m_txtUsername.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(m_txtUsername_EditValueChanging);
            m_txtUsername.EditValueChanged += new System.EventHandler(m_txtUsername_EditValueChanged);
            m_txtUsername.Leave += new System.EventHandler(m_txtUsername_Leave);
            m_txtPassword.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(m_txtPassword_EditValueChanging);
            m_txtPassword.EditValueChanged += new System.EventHandler(m_txtPassword_EditValueChanged);
            m_txtPassword.Leave += new System.EventHandler(m_txtPassword_Leave);

            m_cboUseProxy.CheckedChanged += new System.EventHandler(m_cboUseProxy_CheckedChanged);

            m_chkPublicComputer.CheckedChanged += new System.EventHandler(m_chkPublicComputer_CheckedChanged);
            
            // Closing runs for the OK button, the Cancel button and the window's close box alike,
            // so the unsaved-changes prompt is handled there.
            Closing += new CancelEventHandler(frmConnection_Closing);
            LanguageService.OnLanguageChanged += new LanguageChangedDlg(LanguageService_OnLanguageChanged);
        }

        /// <summary>
        /// Selects the first list item whose Label equals the given connection's Label, using
        /// case-sensitive string equality, and leaves nothing selected if none matches. A null
        /// argument is ignored and leaves the selection as it was.
        /// </summary>
        public void selectConnection(Connection connection)
        {
            if (connection == null) return;
            m_lvwConnections.SelectedItems.Clear();
            foreach (ListViewItem item in m_lvwConnections.Items)
            {
                Connection curConnection = (Connection)item.Tag;
                if (curConnection.Label == connection.Label)
                {
                    item.Selected = true;
                    break;
                }
            }

            // Calling the handler directly refreshes the fields and button states even when the
            // selection ends up empty.
            this.m_lvwConnections_SelectedIndexChanged(this, null);
        }

        /// <summary>
        /// Enables Remove and the settings group only when an item is selected. It shows that
        /// item's values when exactly one is selected, which with MultiSelect off is the only
        /// non-empty case, and otherwise clears the fields. Callers must have
        /// m_ifSelectedIndexChanged set.
        /// </summary>
        private void setStates()
        {
            if (m_lvwConnections.SelectedItems.Count == 0)
            {
                m_cmdRemove.Enabled = false;
                m_grpSettings.Enabled = false;
            }
            else
            {
                m_cmdRemove.Enabled = true;
                m_grpSettings.Enabled = true;
            }

            if (m_lvwConnections.SelectedItems.Count == 1)
                populateValues((Connection)(m_lvwConnections.SelectedItems[0].Tag));
            else
                resetValues();
        }

        /// <summary>
        /// Clears every edit box and both check boxes. Unchecking m_cboUseProxy when it was checked
        /// also disables the proxy boxes through its CheckedChanged handler.
        /// </summary>
        private void resetValues()
        {
            m_txtLabel.Text = null;
            m_txtUsername.Text = null;
            m_txtPassword.Text = null;
            m_txtServerIP.Text = null;
            m_txtServerPortTcp.Text = null;
            m_txtServerPortHttp.Text = null;
            m_chkPublicComputer.Checked = false;
            m_cboUseProxy.Checked = false;
            m_txtProxyServerIp.Text = null;
            m_txtProxyServerPort.Text = null;
        }

        /// <summary>
        /// Copies the Connection into the controls, with Unsafe driving the public-computer check
        /// box. Without m_ifSelectedIndexChanged set, each assignment would be written back into
        /// the selected Connection and mark the form modified.
        /// </summary>
        private void populateValues(Connection connection)
        {
            m_txtLabel.Text = connection.Label;
            m_txtUsername.Text = connection.Username;
            m_txtPassword.Text = connection.Password;
            m_txtServerIP.Text = connection.ServerIP;
            m_txtServerPortTcp.Text = connection.ServerPortTcp;
            m_txtServerPortHttp.Text = connection.ServerPortHttp;
            m_chkPublicComputer.Checked = connection.Unsafe;
            m_cboUseProxy.Checked = connection.UseProxy;
            m_txtProxyServerIp.Text = connection.ProxyServerIP;
            m_txtProxyServerPort.Text = connection.ProxyServerPort;
        }

        /// <summary>
        /// An entry is kept only if it has a label, a server IP and at least one of the two ports.
        /// For example, label "A", IP "x", TCP "" and HTTP "8443" passes, but the same entry with
        /// both ports empty fails. It is also rejected when an item earlier in list order holds a
        /// Connection that Connection.Equals reports as equal, so of two equal entries only the
        /// first is kept.
        /// </summary>
        private bool ifConnectionValid(ListViewItem item)
        {
            Connection connection = (Connection)(item.Tag);

            if (String.IsNullOrEmpty(connection.Label) ||
                String.IsNullOrEmpty(connection.ServerIP) ||
                (String.IsNullOrEmpty(connection.ServerPortTcp) &&
                String.IsNullOrEmpty(connection.ServerPortHttp)))
                return false;

            for (int ii = 0; ii < m_lvwConnections.Items.Count; ii++)
            {
                // Comparing with the object-typed Tag is a reference comparison. Reaching the item
                // itself ends the scan, so only earlier items are checked and an entry is never
                // compared with itself.
                if (connection == m_lvwConnections.Items[ii].Tag) break;

                Connection curConnection = (Connection)(m_lvwConnections.Items[ii].Tag);
                if (curConnection.Equals(connection))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the list from ClientRegistry.Connections. Each item shows the label with image
        /// 0 and keeps the Connection object in Tag, so the edit handlers change those objects and
        /// saveSettings writes the same objects back. Entries flagged IfDefault are preselected.
        /// </summary>
        private void loadSettings()
        {
            m_lvwConnections.Items.Clear();
            m_lvwConnections.SelectedItems.Clear();
            foreach (Connection connection in ClientRegistry.Connections)
            {
                ListViewItem item = new ListViewItem(connection.Label, 0);
                item.Tag = connection;

                m_lvwConnections.Items.Add(item);
                if (connection.IfDefault) item.Selected = true;
            }
        }

        /// <summary>
        /// Walks the items in list order, which is ascending by label because Sorting is Ascending.
        /// Every item that passes ifConnectionValid is kept. Then ClientRegistry.Connections is
        /// replaced and SaveConnections is called. Entries that fail validation are dropped without
        /// any message.
        /// </summary>
        private void saveSettings()
        {
            List<Connection> connections = new List<Connection>();
            foreach (ListViewItem item in m_lvwConnections.Items)
            {
                Connection connection;
                if (!ifConnectionValid(item))
                {
                    continue;
                }
                connection = (Connection)(item.Tag);
                // The selected item becomes the default and every other kept entry has IfDefault
                // cleared. If nothing is selected, no entry is the default.
                connection.IfDefault = item.Selected;
                connections.Add(connection);
            }

            ClientRegistry.Connections = connections.ToArray();
            ClientRegistry.SaveConnections();
        }

        /// <summary>
        /// Tag of the first selected item, or null when nothing is selected. All edit handlers
        /// write into this object.
        /// </summary>
        private Connection SelectedConnection
        {
            get
            {
                return m_lvwConnections.SelectedItems.Count == 0 ? null : m_lvwConnections.SelectedItems[0].Tag as Connection;
            }
        }

        /// <summary>
        /// Replaces the displayed text of the selected item and does nothing when nothing is
        /// selected.
        /// </summary>
        private string SelectedLabel { set{ if(this.m_lvwConnections.SelectedItems.Count != 0)
            this.m_lvwConnections.SelectedItems[0].Text = value; }
        }

        private Connection InputConnection
        {
            get
            {
                string label = m_txtLabel.Text.Trim();
                string username = m_txtUsername.Text.Trim();
                string password = m_txtPassword.Text.Trim();
                string serverIP = m_txtServerIP.Text.Trim();
                string tcpPort = m_txtServerPortTcp.Text.Trim();
                string httpPort = m_txtServerPortHttp.Text.Trim();
                bool publicComputer = m_chkPublicComputer.Checked;
                bool useProxy = m_cboUseProxy.Checked;
                string proxyServerIP = m_txtProxyServerIp.Text.Trim();
                string proxyServerPort = m_txtProxyServerPort.Text.Trim();

                return new Connection(label, username, password, serverIP, tcpPort, httpPort, publicComputer,
                    useProxy, proxyServerIP, proxyServerPort);
            }
        }


        /// <summary>
        /// Removes the language handler before disposing the components, so the language service no
        /// longer calls into this form. Removing with a new delegate instance works because
        /// delegates compare equal by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LanguageService.OnLanguageChanged -= new LanguageChangedDlg(LanguageService_OnLanguageChanged);
                
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region GUI Initialization

        /// <summary>
        /// Single-select, label-sorted list whose items carry their Connection in Tag.
        /// </summary>
        private System.Windows.Forms.ListView m_lvwConnections;
        private DevExpress.XtraEditors.LabelControl m_lblInstruction;
        private System.Windows.Forms.PictureBox m_picConnection;
        private DevExpress.XtraEditors.TextEdit m_txtUsername;
        private DevExpress.XtraEditors.TextEdit m_txtPassword;
        private DevExpress.XtraEditors.SimpleButton m_cmdAdd;
        private DevExpress.XtraEditors.SimpleButton m_cmdRemove;
        private DevExpress.XtraEditors.LabelControl m_lblUsername;
        private DevExpress.XtraEditors.TextEdit m_txtServerIP;
        private DevExpress.XtraEditors.LabelControl m_lblPassword;
        private DevExpress.XtraEditors.LabelControl m_lblServerIP;
        private DevExpress.XtraEditors.LabelControl m_lblTcpPort;
        private DevExpress.XtraEditors.LabelControl m_lblLabel;
        private DevExpress.XtraEditors.TextEdit m_txtLabel;
        private System.Windows.Forms.ImageList m_ilsMain;
        private System.Windows.Forms.ColumnHeader m_colLabel;
        /// <summary>
        /// Owns the image list and look-and-feel component, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton m_cmdOK;
        private DevExpress.XtraEditors.SimpleButton m_cmdCancel;
        private DevExpress.XtraEditors.LabelControl m_lblHttpPort;
        private DevExpress.XtraEditors.TextEdit m_txtServerPortHttp;
        private DevExpress.XtraEditors.TextEdit m_txtServerPortTcp;
        private DevExpress.XtraEditors.LabelControl m_lblProxyServer;
        private DevExpress.XtraEditors.LabelControl m_lblProxyServerPort;
        private DevExpress.XtraEditors.TextEdit m_txtProxyServerIp;
        private DevExpress.LookAndFeel.DefaultLookAndFeel m_defaultLookAndFeel;
        private DevExpress.XtraEditors.GroupControl m_grpList;
        private DevExpress.XtraEditors.GroupControl m_grpSettings;
        private DevExpress.XtraEditors.CheckEdit m_cboUseProxy;
        private DevExpress.XtraEditors.CheckEdit m_chkPublicComputer;
        private DevExpress.XtraEditors.TextEdit m_txtProxyServerPort;

        /// <summary>
        /// Creates and lays out the controls with English default texts, which changeUILanguage
        /// replaces when translation is enabled. OK is the accept button, and Cancel is the cancel
        /// button with DialogResult.Cancel. Both proxy boxes start disabled until the proxy check
        /// box is ticked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConnection));
            this.m_lblInstruction = new DevExpress.XtraEditors.LabelControl();
            this.m_picConnection = new System.Windows.Forms.PictureBox();
            this.m_txtProxyServerPort = new DevExpress.XtraEditors.TextEdit();
            this.m_lblHttpPort = new DevExpress.XtraEditors.LabelControl();
            this.m_txtServerPortHttp = new DevExpress.XtraEditors.TextEdit();
            this.m_txtLabel = new DevExpress.XtraEditors.TextEdit();
            this.m_lblLabel = new DevExpress.XtraEditors.LabelControl();
            this.m_lblTcpPort = new DevExpress.XtraEditors.LabelControl();
            this.m_txtServerPortTcp = new DevExpress.XtraEditors.TextEdit();
            this.m_lblServerIP = new DevExpress.XtraEditors.LabelControl();
            this.m_txtServerIP = new DevExpress.XtraEditors.TextEdit();
            this.m_lblPassword = new DevExpress.XtraEditors.LabelControl();
            this.m_txtPassword = new DevExpress.XtraEditors.TextEdit();
            this.m_lblUsername = new DevExpress.XtraEditors.LabelControl();
            this.m_txtUsername = new DevExpress.XtraEditors.TextEdit();
            this.m_lblProxyServerPort = new DevExpress.XtraEditors.LabelControl();
            this.m_lblProxyServer = new DevExpress.XtraEditors.LabelControl();
            this.m_txtProxyServerIp = new DevExpress.XtraEditors.TextEdit();
            this.m_cmdAdd = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdRemove = new DevExpress.XtraEditors.SimpleButton();
            this.m_lvwConnections = new System.Windows.Forms.ListView();
            this.m_colLabel = new System.Windows.Forms.ColumnHeader();
            this.m_ilsMain = new System.Windows.Forms.ImageList(this.components);
            this.m_cmdOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_defaultLookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.m_grpList = new DevExpress.XtraEditors.GroupControl();
            this.m_grpSettings = new DevExpress.XtraEditors.GroupControl();
            this.m_cboUseProxy = new DevExpress.XtraEditors.CheckEdit();
            this.m_chkPublicComputer = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.m_picConnection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtProxyServerPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtServerPortHttp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtLabel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtServerPortTcp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtServerIP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtUsername.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtProxyServerIp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpList)).BeginInit();
            this.m_grpList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpSettings)).BeginInit();
            this.m_grpSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboUseProxy.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkPublicComputer.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // m_lblInstruction
            // 
            this.m_lblInstruction.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top;
            this.m_lblInstruction.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.m_lblInstruction.Location = new System.Drawing.Point(93, 24);
            this.m_lblInstruction.Name = "m_lblInstruction";
            this.m_lblInstruction.Size = new System.Drawing.Size(427, 26);
            this.m_lblInstruction.TabIndex = 0;
            this.m_lblInstruction.Text = "You can add or remove a connection.  You can select a connection from the list on" +
                " the left and change its settings on the right.";
            // 
            // m_picConnection
            // 
            this.m_picConnection.Image = ((System.Drawing.Image)(resources.GetObject("m_picConnection.Image")));
            this.m_picConnection.Location = new System.Drawing.Point(44, 17);
            this.m_picConnection.Name = "m_picConnection";
            this.m_picConnection.Size = new System.Drawing.Size(32, 32);
            this.m_picConnection.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_picConnection.TabIndex = 1;
            this.m_picConnection.TabStop = false;
            // 
            // m_txtProxyServerPort
            // 
            this.m_txtProxyServerPort.EditValue = "";
            this.m_txtProxyServerPort.Enabled = false;
            this.m_txtProxyServerPort.Location = new System.Drawing.Point(143, 284);
            this.m_txtProxyServerPort.Name = "m_txtProxyServerPort";
            this.m_txtProxyServerPort.Size = new System.Drawing.Size(142, 20);
            this.m_txtProxyServerPort.TabIndex = 16;
            this.m_txtProxyServerPort.EditValueChanged += new System.EventHandler(this.txtProxyServerPort_EditValueChanged);
            // 
            // m_lblHttpPort
            // 
            this.m_lblHttpPort.Location = new System.Drawing.Point(21, 191);
            this.m_lblHttpPort.Name = "m_lblHttpPort";
            this.m_lblHttpPort.Size = new System.Drawing.Size(52, 13);
            this.m_lblHttpPort.TabIndex = 10;
            this.m_lblHttpPort.Text = "HTTP port:";
            // 
            // m_txtServerPortHttp
            // 
            this.m_txtServerPortHttp.EditValue = "";
            this.m_txtServerPortHttp.Location = new System.Drawing.Point(108, 188);
            this.m_txtServerPortHttp.Name = "m_txtServerPortHttp";
            this.m_txtServerPortHttp.Size = new System.Drawing.Size(177, 20);
            this.m_txtServerPortHttp.TabIndex = 11;
            // 
            // m_txtLabel
            // 
            this.m_txtLabel.EditValue = "";
            this.m_txtLabel.Location = new System.Drawing.Point(108, 38);
            this.m_txtLabel.Name = "m_txtLabel";
            this.m_txtLabel.Size = new System.Drawing.Size(177, 20);
            this.m_txtLabel.TabIndex = 1;
            // 
            // m_lblLabel
            // 
            this.m_lblLabel.Location = new System.Drawing.Point(21, 41);
            this.m_lblLabel.Name = "m_lblLabel";
            this.m_lblLabel.Size = new System.Drawing.Size(29, 13);
            this.m_lblLabel.TabIndex = 0;
            this.m_lblLabel.Text = "Label:";
            // 
            // m_lblTcpPort
            // 
            this.m_lblTcpPort.Location = new System.Drawing.Point(21, 161);
            this.m_lblTcpPort.Name = "m_lblTcpPort";
            this.m_lblTcpPort.Size = new System.Drawing.Size(46, 13);
            this.m_lblTcpPort.TabIndex = 8;
            this.m_lblTcpPort.Text = "TCP port:";
            // 
            // m_txtServerPortTcp
            // 
            this.m_txtServerPortTcp.EditValue = "";
            this.m_txtServerPortTcp.Location = new System.Drawing.Point(108, 158);
            this.m_txtServerPortTcp.Name = "m_txtServerPortTcp";
            this.m_txtServerPortTcp.Size = new System.Drawing.Size(177, 20);
            this.m_txtServerPortTcp.TabIndex = 9;
            // 
            // m_lblServerIP
            // 
            this.m_lblServerIP.Location = new System.Drawing.Point(21, 131);
            this.m_lblServerIP.Name = "m_lblServerIP";
            this.m_lblServerIP.Size = new System.Drawing.Size(49, 13);
            this.m_lblServerIP.TabIndex = 6;
            this.m_lblServerIP.Text = "Server IP:";
            // 
            // m_txtServerIP
            // 
            this.m_txtServerIP.EditValue = "";
            this.m_txtServerIP.Location = new System.Drawing.Point(108, 128);
            this.m_txtServerIP.Name = "m_txtServerIP";
            this.m_txtServerIP.Size = new System.Drawing.Size(177, 20);
            this.m_txtServerIP.TabIndex = 7;
            // 
            // m_lblPassword
            // 
            this.m_lblPassword.Location = new System.Drawing.Point(21, 101);
            this.m_lblPassword.Name = "m_lblPassword";
            this.m_lblPassword.Size = new System.Drawing.Size(50, 13);
            this.m_lblPassword.TabIndex = 4;
            this.m_lblPassword.Text = "Password:";
            // 
            // m_txtPassword
            // 
            this.m_txtPassword.EditValue = "";
            this.m_txtPassword.Location = new System.Drawing.Point(108, 98);
            this.m_txtPassword.Name = "m_txtPassword";
            this.m_txtPassword.Properties.PasswordChar = '*';
            this.m_txtPassword.Size = new System.Drawing.Size(177, 20);
            this.m_txtPassword.TabIndex = 5;
            // 
            // m_lblUsername
            // 
            this.m_lblUsername.Location = new System.Drawing.Point(21, 71);
            this.m_lblUsername.Name = "m_lblUsername";
            this.m_lblUsername.Size = new System.Drawing.Size(52, 13);
            this.m_lblUsername.TabIndex = 2;
            this.m_lblUsername.Text = "Username:";
            // 
            // m_txtUsername
            // 
            this.m_txtUsername.EditValue = "";
            this.m_txtUsername.Location = new System.Drawing.Point(108, 68);
            this.m_txtUsername.Name = "m_txtUsername";
            this.m_txtUsername.Size = new System.Drawing.Size(177, 20);
            this.m_txtUsername.TabIndex = 3;
            // 
            // m_lblProxyServerPort
            // 
            this.m_lblProxyServerPort.Location = new System.Drawing.Point(21, 287);
            this.m_lblProxyServerPort.Name = "m_lblProxyServerPort";
            this.m_lblProxyServerPort.Size = new System.Drawing.Size(89, 13);
            this.m_lblProxyServerPort.TabIndex = 15;
            this.m_lblProxyServerPort.Text = "Proxy server port:";
            // 
            // m_lblProxyServer
            // 
            this.m_lblProxyServer.Location = new System.Drawing.Point(21, 257);
            this.m_lblProxyServer.Name = "m_lblProxyServer";
            this.m_lblProxyServer.Size = new System.Drawing.Size(79, 13);
            this.m_lblProxyServer.TabIndex = 13;
            this.m_lblProxyServer.Text = "Proxy server IP:";
            // 
            // m_txtProxyServerIp
            // 
            this.m_txtProxyServerIp.EditValue = "";
            this.m_txtProxyServerIp.Enabled = false;
            this.m_txtProxyServerIp.Location = new System.Drawing.Point(143, 254);
            this.m_txtProxyServerIp.Name = "m_txtProxyServerIp";
            this.m_txtProxyServerIp.Size = new System.Drawing.Size(142, 20);
            this.m_txtProxyServerIp.TabIndex = 14;
            this.m_txtProxyServerIp.EditValueChanged += new System.EventHandler(this.txtProxyServerIp_EditValueChanged);
            // 
            // m_cmdAdd
            // 
            this.m_cmdAdd.Appearance.BackColor = System.Drawing.Color.White;
            this.m_cmdAdd.Appearance.Options.UseBackColor = true;
            this.m_cmdAdd.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.m_cmdAdd.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdAdd.Image")));
            this.m_cmdAdd.Location = new System.Drawing.Point(22, 324);
            this.m_cmdAdd.Name = "m_cmdAdd";
            this.m_cmdAdd.Size = new System.Drawing.Size(75, 26);
            this.m_cmdAdd.TabIndex = 1;
            this.m_cmdAdd.Text = "&Add";
            // 
            // m_cmdRemove
            // 
            this.m_cmdRemove.Appearance.BackColor = System.Drawing.Color.White;
            this.m_cmdRemove.Appearance.Options.UseBackColor = true;
            this.m_cmdRemove.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.m_cmdRemove.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdRemove.Image")));
            this.m_cmdRemove.Location = new System.Drawing.Point(106, 324);
            this.m_cmdRemove.Name = "m_cmdRemove";
            this.m_cmdRemove.Size = new System.Drawing.Size(72, 26);
            this.m_cmdRemove.TabIndex = 2;
            this.m_cmdRemove.Text = "&Remove";
            // 
            // m_lvwConnections
            // 
            this.m_lvwConnections.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
            this.m_lvwConnections.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_lvwConnections.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_colLabel});
            this.m_lvwConnections.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_lvwConnections.HideSelection = false;
            this.m_lvwConnections.Location = new System.Drawing.Point(5, 25);
            this.m_lvwConnections.MultiSelect = false;
            this.m_lvwConnections.Name = "m_lvwConnections";
            this.m_lvwConnections.Size = new System.Drawing.Size(190, 290);
            this.m_lvwConnections.SmallImageList = this.m_ilsMain;
            this.m_lvwConnections.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_lvwConnections.TabIndex = 0;
            this.m_lvwConnections.UseCompatibleStateImageBehavior = false;
            this.m_lvwConnections.View = System.Windows.Forms.View.Details;
            // 
            // m_colLabel
            // 
            this.m_colLabel.Width = 166;
            // 
            // m_ilsMain
            // 
            this.m_ilsMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilsMain.ImageStream")));
            this.m_ilsMain.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilsMain.Images.SetKeyName(0, "");
            // 
            // m_cmdOK
            // 
            this.m_cmdOK.Appearance.BackColor = System.Drawing.Color.White;
            this.m_cmdOK.Appearance.Options.UseBackColor = true;
            this.m_cmdOK.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.m_cmdOK.Location = new System.Drawing.Point(174, 455);
            this.m_cmdOK.Name = "m_cmdOK";
            this.m_cmdOK.Size = new System.Drawing.Size(100, 26);
            this.m_cmdOK.TabIndex = 3;
            this.m_cmdOK.Text = "&OK";
            // 
            // m_cmdCancel
            // 
            this.m_cmdCancel.Appearance.BackColor = System.Drawing.Color.White;
            this.m_cmdCancel.Appearance.Options.UseBackColor = true;
            this.m_cmdCancel.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Office2003;
            this.m_cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cmdCancel.Location = new System.Drawing.Point(289, 455);
            this.m_cmdCancel.Name = "m_cmdCancel";
            this.m_cmdCancel.Size = new System.Drawing.Size(100, 26);
            this.m_cmdCancel.TabIndex = 4;
            this.m_cmdCancel.Text = "&Cancel";
            // 
            // m_defaultLookAndFeel
            // 
            this.m_defaultLookAndFeel.LookAndFeel.SkinName = "Black";
            // 
            // m_grpList
            // 
            this.m_grpList.Controls.Add(this.m_lvwConnections);
            this.m_grpList.Controls.Add(this.m_cmdAdd);
            this.m_grpList.Controls.Add(this.m_cmdRemove);
            this.m_grpList.Location = new System.Drawing.Point(19, 77);
            this.m_grpList.Name = "m_grpList";
            this.m_grpList.Size = new System.Drawing.Size(200, 362);
            this.m_grpList.TabIndex = 1;
            this.m_grpList.Text = "Connection List";
            // 
            // m_grpSettings
            // 
            this.m_grpSettings.Controls.Add(this.m_chkPublicComputer);
            this.m_grpSettings.Controls.Add(this.m_cboUseProxy);
            this.m_grpSettings.Controls.Add(this.m_txtProxyServerPort);
            this.m_grpSettings.Controls.Add(this.m_lblLabel);
            this.m_grpSettings.Controls.Add(this.m_txtProxyServerIp);
            this.m_grpSettings.Controls.Add(this.m_lblProxyServer);
            this.m_grpSettings.Controls.Add(this.m_lblHttpPort);
            this.m_grpSettings.Controls.Add(this.m_lblProxyServerPort);
            this.m_grpSettings.Controls.Add(this.m_txtServerPortHttp);
            this.m_grpSettings.Controls.Add(this.m_txtUsername);
            this.m_grpSettings.Controls.Add(this.m_txtLabel);
            this.m_grpSettings.Controls.Add(this.m_lblUsername);
            this.m_grpSettings.Controls.Add(this.m_txtPassword);
            this.m_grpSettings.Controls.Add(this.m_lblTcpPort);
            this.m_grpSettings.Controls.Add(this.m_lblPassword);
            this.m_grpSettings.Controls.Add(this.m_txtServerPortTcp);
            this.m_grpSettings.Controls.Add(this.m_txtServerIP);
            this.m_grpSettings.Controls.Add(this.m_lblServerIP);
            this.m_grpSettings.Location = new System.Drawing.Point(235, 77);
            this.m_grpSettings.Name = "m_grpSettings";
            this.m_grpSettings.Size = new System.Drawing.Size(307, 362);
            this.m_grpSettings.TabIndex = 2;
            this.m_grpSettings.Text = "Connection Settings";
            // 
            // m_cboUseProxy
            // 
            this.m_cboUseProxy.Location = new System.Drawing.Point(19, 228);
            this.m_cboUseProxy.Name = "m_cboUseProxy";
            this.m_cboUseProxy.Properties.Caption = "  Check if use proxy server";
            this.m_cboUseProxy.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.m_cboUseProxy.Size = new System.Drawing.Size(266, 19);
            this.m_cboUseProxy.TabIndex = 12;
            // 
            // m_chkPublicComputer
            // 
            this.m_chkPublicComputer.Location = new System.Drawing.Point(19, 325);
            this.m_chkPublicComputer.Name = "m_chkPublicComputer";
            this.m_chkPublicComputer.Properties.Caption = "  Check if clean cache on exit (public computer)";
            this.m_chkPublicComputer.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.m_chkPublicComputer.Size = new System.Drawing.Size(266, 19);
            this.m_chkPublicComputer.TabIndex = 17;

            // 
            // frmConnection
            // 
            this.AcceptButton = this.m_cmdOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = this.m_cmdCancel;
            this.ClientSize = new System.Drawing.Size(563, 497);
            this.Controls.Add(this.m_grpSettings);
            this.Controls.Add(this.m_grpList);
            this.Controls.Add(this.m_cmdCancel);
            this.Controls.Add(this.m_cmdOK);
            this.Controls.Add(this.m_picConnection);
            this.Controls.Add(this.m_lblInstruction);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConnection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connection Manager";
            ((System.ComponentModel.ISupportInitialize)(this.m_picConnection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtProxyServerPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtServerPortHttp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtLabel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtServerPortTcp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtServerIP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtUsername.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtProxyServerIp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_grpList)).EndInit();
            this.m_grpList.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_grpSettings)).EndInit();
            this.m_grpSettings.ResumeLayout(false);
            this.m_grpSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_cboUseProxy.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_chkPublicComputer.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Events

        /// <summary>
        /// Ignored during loadSettings. Otherwise it refreshes the fields with
        /// m_ifSelectedIndexChanged held true, so the assignments made by setStates are not taken
        /// as user edits.
        /// </summary>
        private void m_lvwConnections_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_ifLoading)
                return;
            m_ifSelectedIndexChanged = true;
            setStates();
            m_ifSelectedIndexChanged = false;
        }

        /// <summary>
        /// Adds a placeholder connection and selects it. The default ports are read from Port.txt
        /// in the install folder of a Windows service found through WindowsInstaller: the first
        /// line is the TCP port and the second the HTTP port. Any failure is logged, and fixed
        /// defaults fill in whichever port was not parsed. For example, a file holding only "9000"
        /// sets TCP to 9000, then reading the missing second line throws, so HTTP falls back to
        /// "8443".
        /// </summary>
        private void m_cmdAdd_Click(object sender, EventArgs e)
        {
            int tcpPort = -1;
            int httpPort = -1;
            try
            {
                WindowsInstaller wi = new WindowsInstaller();
                string servicePath = wi.GetWindowsServicePath("InfoFlo Server");

                string portFilePath = Path.Combine(servicePath, "Port.txt");
                if (File.Exists(portFilePath))
                {
                    string portDescription = File.ReadAllText(portFilePath);
                    // Environment.NewLine is turned into "\n" before splitting, so a file written
                    // with CRLF line endings splits into one number per line.
                    string[] portItems = portDescription.Replace(Environment.NewLine, "\n").Split('\n');
                    tcpPort = Convert.ToInt32(portItems[0]);
                    httpPort = Convert.ToInt32(portItems[1]);
                }
            }
            catch (Exception ex)
            {
                m_logger.Error("Error on read port file", ex);
            }

            // The placeholder strings are non-empty, so an untouched new entry passes the
            // emptiness checks in ifConnectionValid and is saved if it has no equal earlier in the
            // list.
            Connection connection = new Connection();
            connection.Label = "<new connection>";
            connection.Username = "<email address>";
            connection.Password = "<password>";
            connection.ServerIP = "<server IP>";
            connection.ServerPortTcp = tcpPort == -1 ? "8082" : tcpPort.ToString();
            connection.ServerPortHttp = httpPort == -1 ? "8443" : httpPort.ToString();
            connection.UseProxy = false;
            connection.ProxyServerIP = "<proxy server IP>";
            connection.ProxyServerPort = "<proxy server port>";
            connection.Unsafe = false;

            ListViewItem item = new ListViewItem("<new connection>", 0);
            item.Tag = connection;

            m_lvwConnections.Items.Add(item);
            // Clearing and then selecting raises SelectedIndexChanged, which fills the fields from
            // the new Connection. Focus then moves to the label box for editing.
            m_lvwConnections.SelectedItems.Clear();
            item.Selected = true;
            item.Focused = true;
            m_txtLabel.Focus();
            m_ifModified = true;
        }

        /// <summary>
        /// Asks for confirmation naming the label currently in the label box, and a No answer
        /// changes nothing. Remove is enabled only when an item is selected, so SelectedItems[0]
        /// exists. Afterwards the first item in sorted order is selected, or the fields are cleared
        /// if the list is now empty.
        /// </summary>
        private void m_cmdRemove_Click(object sender, EventArgs e)
        {
            if (PELDEBEXMessageBox.Show(this,
                String.Format(LanguageService.GetString("Form.Login.Startup.frmConnection.Remove.Message"), (m_txtLabel.EditValue as String)),
                LanguageService.GetString("Form.Login.Startup.frmConnection.Remove.Title"), 
                MessageBoxButtons.YesNo, 
                MessageBoxIcon.Question) == DialogResult.No) return;

            m_lvwConnections.Items.Remove(m_lvwConnections.SelectedItems[0]);
            if (m_lvwConnections.Items.Count != 0)
            {
                m_lvwConnections.Items[0].Selected = true;
                m_lvwConnections.Items[0].Focused = true;
            }
            else
            {
                resetValues();
            }
            m_ifModified = true;
        }

        /// <summary>
        /// Rejects any label containing ';' by warning and cancelling the change, so the box keeps
        /// its previous value. Null values and changes made while filling the fields pass
        /// unchecked.
        /// </summary>
        private void m_txtLabel_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            if (e.NewValue == null)
                return;
            if (((string)e.NewValue).IndexOf(';') != -1)
            {
                String message = LanguageService.GetString("Form.Login.Startup.frmConnection.IllegalChar.Message");
                String title = LanguageService.GetString("Form.Login.Startup.frmConnection.IllegalChar.Title");
                PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Writes the trimmed label into both the selected Connection and the list item, so the
        /// list follows typing. For example, " Office " is stored as "Office".
        /// </summary>
        private void m_txtLabel_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string label = ((string)m_txtLabel.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.Label = label;
            SelectedLabel = label; 
            
            m_ifModified = true;
        }

        /// <summary>
        /// On leaving the label box, warns when the label is blank, or when another entry has the
        /// same label after ToLower, so "Office" and "office" clash. It only warns: the value stays
        /// and focus moves on. The current item is skipped by its position in SelectedIndices.
        /// </summary>
        private void m_txtLabel_Leave(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            if (m_lvwConnections.SelectedItems.Count == 0)
                return;
            if (m_txtLabel.EditValue == null || ((string)m_txtLabel.EditValue).Trim() == string.Empty)
            {
                String message = LanguageService.GetString("Form.Login.Startup.frmConnection.LabelMissing.Message");
                String title = LanguageService.GetString("Form.Login.Startup.frmConnection.LabelMissing.Title");
                PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                string label = ((string)m_txtLabel.EditValue).Trim();
                for (int ii = 0; ii < m_lvwConnections.Items.Count; ii++)
                {
                    if (ii == m_lvwConnections.SelectedIndices[0])
                        continue;
                    Connection connection = (Connection)(m_lvwConnections.Items[ii].Tag);
                    if (connection.Label.ToLower() == label.ToLower())
                    {
                        String message = LanguageService.GetString("Form.Login.Startup.frmConnection.ConnectionExists.Message");
                        String title = LanguageService.GetString("Form.Login.Startup.frmConnection.ConnectionExists.Title");
                        PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }

        private void m_txtServerIP_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
        }

        /// <summary>
        /// Writes the trimmed server IP into the selected Connection.
        /// </summary>
        private void m_txtServerIP_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string serverIP = ((string)m_txtServerIP.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.ServerIP = serverIP;

            m_ifModified = true;
        }

        /// <summary>
        /// Warns on an empty server IP. Otherwise it compares InputConnection, the fields as typed
        /// now, with every other entry through Connection.Equals and warns on the first match.
        /// Nothing is reverted.
        /// </summary>
        private void m_txtServerIP_Leave(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            if (m_lvwConnections.SelectedItems.Count == 0)
                return;
            if (m_txtServerIP.EditValue == null || ((string)m_txtServerIP.EditValue).Trim() == string.Empty)
            {
                String message = LanguageService.GetString("Form.Login.Startup.frmConnection.Server.Message");
                String title = LanguageService.GetString("Form.Login.Startup.frmConnection.Server.Title");
                PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                for (int ii = 0; ii < m_lvwConnections.Items.Count; ii++)
                {
                    if (ii == m_lvwConnections.SelectedIndices[0])
                        continue;
                    Connection connection = (Connection)(m_lvwConnections.Items[ii].Tag);
                    if (InputConnection.Equals(connection))
                    {
                        String message = LanguageService.GetString("Form.Login.Startup.frmConnection.DuplicateIP.Message");
                        String title = LanguageService.GetString("Form.Login.Startup.frmConnection.Duplicate.Title");
                        PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                }
            }
        }

        private void m_txtServerPortTcp_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
        }

        /// <summary>
        /// Writes the trimmed TCP port into the selected Connection.
        /// </summary>
        private void m_txtServerPortTcp_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string serverPortTcp = ((string)m_txtServerPortTcp.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.ServerPortTcp = serverPortTcp;

            m_ifModified = true;
        }

        /// <summary>
        /// An empty TCP port skips the duplicate check, since ifConnectionValid accepts an entry
        /// that has only an HTTP port. A filled port is checked against the other entries like the
        /// server IP.
        /// </summary>
        private void m_txtServerPortTcp_Leave(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            if (m_lvwConnections.SelectedItems.Count == 0)
                return;
            if (m_txtServerPortTcp.EditValue == null ||
                ((string)m_txtServerPortTcp.EditValue).Trim() == string.Empty)
            {
                return;
            }

            for (int ii = 0; ii < m_lvwConnections.Items.Count; ii++)
            {
                if (ii == m_lvwConnections.SelectedIndices[0])
                    continue;
                Connection connection = (Connection)(m_lvwConnections.Items[ii].Tag);
                if (InputConnection.Equals(connection))
                {
                    String message = LanguageService.GetString("Form.Login.Startup.frmConnection.DuplicateTCP.Message");
                    String title = LanguageService.GetString("Form.Login.Startup.frmConnection.Duplicate.Title");
                    PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
        }

        private void m_txtServerPortHttp_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
        }

        /// <summary>
        /// Writes the trimmed HTTP port into the selected Connection.
        /// </summary>
        private void m_txtServerPortHttp_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string serverPortHttp = ((string)m_txtServerPortHttp.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.ServerPortHttp = serverPortHttp;

            m_ifModified = true;
        }

        /// <summary>
        /// An empty HTTP port skips the check, since the TCP port alone satisfies
        /// ifConnectionValid. Otherwise it warns on the first other entry equal to InputConnection.
        /// </summary>
        private void m_txtServerPortHttp_Leave(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            if (m_lvwConnections.SelectedItems.Count == 0)
                return;
            if (m_txtServerPortHttp.EditValue == null ||
                ((string)m_txtServerPortHttp.EditValue).Trim() == string.Empty)
            {
                return;
            }

            for (int ii = 0; ii < m_lvwConnections.Items.Count; ii++)
            {
                if (ii == m_lvwConnections.SelectedIndices[0])
                    continue;
                Connection connection = (Connection)(m_lvwConnections.Items[ii].Tag);
                if (InputConnection.Equals(connection))
                {
                    String message = LanguageService.GetString("Form.Login.Startup.frmConnection.DuplicateHTTP.Message");
                    String title = LanguageService.GetString("Form.Login.Startup.frmConnection.Duplicate.Title");
                    PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
        }

        private void m_txtUsername_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
        }

        /// <summary>
        /// Writes the trimmed username into the selected Connection.
        /// </summary>
        private void m_txtUsername_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string username = ((string)m_txtUsername.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.Username = username;

            m_ifModified = true;
        }

        private static void m_txtUsername_Leave(object sender, EventArgs e)
        {

        }

        private void m_txtPassword_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
        }

        /// <summary>
        /// Surrounding spaces of the password are removed before it is stored, as for every other
        /// field.
        /// </summary>
        private void m_txtPassword_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string password = ((string)m_txtPassword.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.Password = password;

            m_ifModified = true;
        }

        private static void m_txtPassword_Leave(object sender, EventArgs e)
        {

        }
        
        /// <summary>
        /// Saves, then clears m_ifModified before Close so frmConnection_Closing does not ask about
        /// saving again.
        /// </summary>
        private void m_cmdOK_Click(object sender, EventArgs e)
        {
            saveSettings();
            DialogResult = DialogResult.OK;
            m_ifModified = false;
            this.Close();
        }

        /// <summary>
        /// Closing still passes through frmConnection_Closing, which may offer to save pending
        /// changes or stop the close.
        /// </summary>
        private void m_cmdCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Runs on every close path. With unsaved changes, Cancel aborts the close, Yes saves and
        /// sets the result to OK, and No sets the result to Cancel without saving. Without changes,
        /// the DialogResult already set is kept.
        /// </summary>
        private void frmConnection_Closing(object sender, CancelEventArgs e)
        {
            if (m_ifModified)
            {
                String message = LanguageService.GetString("Form.Login.Startup.frmConnection.Save.Message");
                String title = LanguageService.GetString("Form.Login.Startup.frmConnection.Save.Title");
                
                DialogResult result = 
                    PELDEBEXMessageBox.Show(this, message, title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (result == DialogResult.Yes)
                {
                    saveSettings();
                    DialogResult = DialogResult.OK;
                }
                else
                    DialogResult = DialogResult.Cancel;
            }
        }
        
        /// <summary>
        /// Stores the public-computer choice in the selected Connection's Unsafe flag.
        /// </summary>
        private void m_chkPublicComputer_CheckedChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;

            Connection connection = SelectedConnection;
            connection.Unsafe = m_chkPublicComputer.Checked;

            m_ifModified = true;
        }

        /// <summary>
        /// The proxy boxes are enabled or disabled before the guard, so they follow the check box
        /// both when the user toggles it and when populateValues or resetValues sets it.
        /// </summary>
        private void m_cboUseProxy_CheckedChanged(object sender, EventArgs e)
        {
            m_txtProxyServerIp.Enabled = m_txtProxyServerPort.Enabled = m_cboUseProxy.Checked;

            if (m_ifSelectedIndexChanged)
                return;

            Connection connection = SelectedConnection;
            connection.UseProxy = m_cboUseProxy.Checked; 
            
            m_ifModified = true;
        }

        /// <summary>
        /// Writes the trimmed proxy IP into the selected Connection.
        /// </summary>
        private void txtProxyServerIp_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string proxyServerIp = ((string)m_txtProxyServerIp.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.ProxyServerIP = proxyServerIp;

            m_ifModified = true;
        }

        /// <summary>
        /// Writes the trimmed proxy port into the selected Connection.
        /// </summary>
        private void txtProxyServerPort_EditValueChanged(object sender, EventArgs e)
        {
            if (m_ifSelectedIndexChanged)
                return;
            string proxyServerPort = ((string)m_txtProxyServerPort.EditValue).Trim();

            Connection connection = SelectedConnection;
            connection.ProxyServerPort = proxyServerPort;

            m_ifModified = true;
        }
        
        /// <summary>
        /// The event may be raised on another thread. BeginInvoke posts the update to the UI thread
        /// without waiting for it.
        /// </summary>
        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            if (InvokeRequired)
                BeginInvoke(new changeUILanguageDlg(changeUILanguage));
            else
                changeUILanguage();
        }
        
        /// <summary>
        /// Does nothing while LanguageService is disabled, which leaves the English designer texts
        /// in place. Field labels and buttons use shared Common keys, while form-specific texts use
        /// keys under this form's name.
        /// </summary>
        private void changeUILanguage()
        {
            if (!LanguageService.Enabled) return;
            
            this.m_cboUseProxy.Properties.Caption = LanguageService.GetString("Form.Login.Startup.frmConnection.m_cboUseProxy");
            this.m_chkPublicComputer.Properties.Caption = LanguageService.GetString("Form.Login.Startup.frmConnection.m_chkPublicComputer");
            this.m_lblInstruction.Text = LanguageService.GetString("Form.Login.Startup.frmConnection.m_lblInstruction");
            this.m_lblLabel.Text = LanguageService.GetString("Common.Label.Label");
            this.m_lblTcpPort.Text = LanguageService.GetString("Common.Label.TcpPort");
            this.m_lblServerIP.Text = LanguageService.GetString("Common.Label.ServerIP");
            this.m_lblPassword.Text = LanguageService.GetString("Common.Label.Password");
            this.m_lblUsername.Text = LanguageService.GetString("Common.Label.Username");
            this.m_lblProxyServerPort.Text = LanguageService.GetString("Common.Label.ProxyServerPort");
            this.m_lblProxyServer.Text = LanguageService.GetString("Common.Label.ProxyServerIp");
            this.m_lblHttpPort.Text = LanguageService.GetString("Common.Label.HttpPort");
            this.m_cmdCancel.Text = LanguageService.GetString("Common.Button.Cancel");
            this.m_cmdOK.Text = LanguageService.GetString("Common.Button.Ok");
            this.m_cmdAdd.Text = LanguageService.GetString("Common.Button.Add");
            this.m_cmdRemove.Text = LanguageService.GetString("Common.Button.Remove");
            this.m_grpList.Text = LanguageService.GetString("Form.Login.Startup.frmConnection.m_grpList");
            this.m_grpSettings.Text = LanguageService.GetString("Form.Login.Startup.frmConnection.m_grpSettings");
            this.Text = LanguageService.GetString("Form.Login.Startup.frmConnection.Title");
        }
        #endregion
    }
}
