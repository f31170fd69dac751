using System.Windows.Forms;
using System.IO.MemoryMappedFiles;
using System;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private FolderBrowserDialog _folderBrowserDialog;
		private System.Windows.Forms.ToolTip toolTip1;
		private TabControl tabControl1;
		private TabPage General;
		private Panel panel1;
		private GroupBox _gbHostRegistration;
		private Label label4;
		private Label _hostNameAsterisk;
		private TextBox _hostName;
		private Label label2;
		private TextBox m_detailsTextBox;
		private Button _registerHost;
		private Label label3;
		private Panel panel4;
		private Panel panel3;
		private GroupBox _gbHostSettings;
		private Label _lblDomainStar;
		private Label _helpLinkHostDomain;
		private TextBox _hostDomain;
		private Label _hostDomainLabel;
		private Label _lblPswdStar;
		private Label _helpLinkHostPassword;
		private TextBox _hostPassword;
		private Label _hostPasswordLabel;
		private Label label6;
		private Label _helpLinkHostUserName;
		private TextBox _hostUserName;
		private Label _hostUserNameLabel;
		private Panel panel5;
		private GroupBox groupBox1;
		private Label label5;
		private Label _helpLinkAlmServer;
		private TextBox _almServerUrl;
		private Label _almServerUrlLabel;
		private TabPage Proxy;
		private GroupBox groupBoxProxy;
		private Label label11;
		private Label _proxyType;
		private Label label10;
		private TextBox _proxyPasswordTextBox;
		private Label _passwordProxyLabel;
		private Label label9;
		private TextBox _proxyUserNameTextBox;
		private Label _userNameProxyLabel;
		private CheckBox _proxyRequiresPassword;
		private Label label13;
		private TextBox _proxyPort;
		private Label label12;
		private TextBox _proxyServer;
		private Label _proxyServerLabel;
		private RadioButton _manualProxyRadioButton;
		private RadioButton _noProxyButton;
		private GroupBox _gbLogSettings;
		private ComboBox _logLevel;
		private Label label8;
		private Label label7;
		private Button _chooseFolder;
		private Label label1;
		private TextBox _logLocation;
		private TableLayoutPanel tableLayoutPanel2;
		private Button _OK;
		private Button _Cancel;
		private ComboBox _proxyServerProtocol;
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._helpLinkHostDomain = new System.Windows.Forms.Label();
			this._hostDomain = new System.Windows.Forms.TextBox();
			this._helpLinkHostPassword = new System.Windows.Forms.Label();
			this._hostPassword = new System.Windows.Forms.TextBox();
			this._helpLinkHostUserName = new System.Windows.Forms.Label();
			this._hostUserName = new System.Windows.Forms.TextBox();
			this._helpLinkAlmServer = new System.Windows.Forms.Label();
			this._almServerUrl = new System.Windows.Forms.TextBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.General = new System.Windows.Forms.TabPage();
			this._gbLogSettings = new System.Windows.Forms.GroupBox();
			this._logLevel = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this._chooseFolder = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this._logLocation = new System.Windows.Forms.TextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this._gbHostRegistration = new System.Windows.Forms.GroupBox();
			this.label4 = new System.Windows.Forms.Label();
			this._hostNameAsterisk = new System.Windows.Forms.Label();
			this._hostName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.m_detailsTextBox = new System.Windows.Forms.TextBox();
			this._registerHost = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this._gbHostSettings = new System.Windows.Forms.GroupBox();
			this._lblDomainStar = new System.Windows.Forms.Label();
			this._hostDomainLabel = new System.Windows.Forms.Label();
			this._lblPswdStar = new System.Windows.Forms.Label();
			this._hostPasswordLabel = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this._hostUserNameLabel = new System.Windows.Forms.Label();
			this.panel5 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			this._almServerUrlLabel = new System.Windows.Forms.Label();
			this.Proxy = new System.Windows.Forms.TabPage();
			this.groupBoxProxy = new System.Windows.Forms.GroupBox();
			this._proxyServerProtocol = new System.Windows.Forms.ComboBox();
			this.label11 = new System.Windows.Forms.Label();
			this._proxyType = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this._proxyPasswordTextBox = new System.Windows.Forms.TextBox();
			this._passwordProxyLabel = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this._proxyUserNameTextBox = new System.Windows.Forms.TextBox();
			this._userNameProxyLabel = new System.Windows.Forms.Label();
			this._proxyRequiresPassword = new System.Windows.Forms.CheckBox();
			this.label13 = new System.Windows.Forms.Label();
			this._proxyPort = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this._proxyServer = new System.Windows.Forms.TextBox();
			this._proxyServerLabel = new System.Windows.Forms.Label();
			this._manualProxyRadioButton = new System.Windows.Forms.RadioButton();
			this._noProxyButton = new System.Windows.Forms.RadioButton();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._OK = new System.Windows.Forms.Button();
			this._Cancel = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.General.SuspendLayout();
			this._gbLogSettings.SuspendLayout();
			this._gbHostRegistration.SuspendLayout();
			this.panel3.SuspendLayout();
			this._gbHostSettings.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.Proxy.SuspendLayout();
			this.groupBoxProxy.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 10000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// _helpLinkHostDomain
			// 
			resources.ApplyResources(this._helpLinkHostDomain, "_helpLinkHostDomain");
			this._helpLinkHostDomain.ForeColor = System.Drawing.Color.Navy;
			this._helpLinkHostDomain.Name = "_helpLinkHostDomain";
			this._helpLinkHostDomain.TabStop = true;
			this.toolTip1.SetToolTip(this._helpLinkHostDomain, resources.GetString("_helpLinkHostDomain.ToolTip"));
			// 
			// _hostDomain
			// 
			resources.ApplyResources(this._hostDomain, "_hostDomain");
			this._hostDomain.BackColor = System.Drawing.Color.White;
			this._hostDomain.Name = "_hostDomain";
			this.toolTip1.SetToolTip(this._hostDomain, resources.GetString("_hostDomain.ToolTip"));
			this._hostDomain.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// _helpLinkHostPassword
			// 
			resources.ApplyResources(this._helpLinkHostPassword, "_helpLinkHostPassword");
			this._helpLinkHostPassword.ForeColor = System.Drawing.Color.Navy;
			this._helpLinkHostPassword.Name = "_helpLinkHostPassword";
			this._helpLinkHostPassword.TabStop = true;
			this.toolTip1.SetToolTip(this._helpLinkHostPassword, resources.GetString("_helpLinkHostPassword.ToolTip"));
			// 
			// _hostPassword
			// 
			resources.ApplyResources(this._hostPassword, "_hostPassword");
			this._hostPassword.BackColor = System.Drawing.Color.White;
			this._hostPassword.Name = "_hostPassword";
			this.toolTip1.SetToolTip(this._hostPassword, resources.GetString("_hostPassword.ToolTip"));
			this._hostPassword.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// _helpLinkHostUserName
			// 
			resources.ApplyResources(this._helpLinkHostUserName, "_helpLinkHostUserName");
			this._helpLinkHostUserName.ForeColor = System.Drawing.Color.Navy;
			this._helpLinkHostUserName.Name = "_helpLinkHostUserName";
			this._helpLinkHostUserName.TabStop = true;
			this.toolTip1.SetToolTip(this._helpLinkHostUserName, resources.GetString("_helpLinkHostUserName.ToolTip"));
			// 
			// _hostUserName
			// 
			resources.ApplyResources(this._hostUserName, "_hostUserName");
			this._hostUserName.BackColor = System.Drawing.Color.White;
			this._hostUserName.Name = "_hostUserName";
			this.toolTip1.SetToolTip(this._hostUserName, resources.GetString("_hostUserName.ToolTip"));
			this._hostUserName.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// _helpLinkAlmServer
			// 
			resources.ApplyResources(this._helpLinkAlmServer, "_helpLinkAlmServer");
			this._helpLinkAlmServer.ForeColor = System.Drawing.Color.Navy;
			this._helpLinkAlmServer.Name = "_helpLinkAlmServer";
			this._helpLinkAlmServer.TabStop = true;
			this.toolTip1.SetToolTip(this._helpLinkAlmServer, resources.GetString("_helpLinkAlmServer.ToolTip"));
			// 
			// _almServerUrl
			// 
			resources.ApplyResources(this._almServerUrl, "_almServerUrl");
			this._almServerUrl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this._almServerUrl.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this._almServerUrl.BackColor = System.Drawing.Color.White;
			this._almServerUrl.Name = "_almServerUrl";
			this.toolTip1.SetToolTip(this._almServerUrl, resources.GetString("_almServerUrl.ToolTip"));
			this._almServerUrl.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.General);
			this.tabControl1.Controls.Add(this.Proxy);
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			// 
			// General
			// 
			this.General.Controls.Add(this._gbLogSettings);
			this.General.Controls.Add(this.panel1);
			this.General.Controls.Add(this._gbHostRegistration);
			this.General.Controls.Add(this.panel4);
			this.General.Controls.Add(this.panel3);
			resources.ApplyResources(this.General, "General");
			this.General.Name = "General";
			this.General.UseVisualStyleBackColor = true;
			// 
			// _gbLogSettings
			// 
			this._gbLogSettings.Controls.Add(this._logLevel);
			this._gbLogSettings.Controls.Add(this.label8);
			this._gbLogSettings.Controls.Add(this.label7);
			this._gbLogSettings.Controls.Add(this._chooseFolder);
			this._gbLogSettings.Controls.Add(this.label1);
			this._gbLogSettings.Controls.Add(this._logLocation);
			resources.ApplyResources(this._gbLogSettings, "_gbLogSettings");
			this._gbLogSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._gbLogSettings.Name = "_gbLogSettings";
			this._gbLogSettings.TabStop = false;
			// 
			// _logLevel
			// 
			this._logLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._logLevel, "_logLevel");
			this._logLevel.FormattingEnabled = true;
			this._logLevel.Name = "_logLevel";
			this._logLevel.SelectedIndexChanged += new System.EventHandler(this.LogLevelChanged);
			// 
			// label8
			// 
			this.label8.AutoEllipsis = true;
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.ForeColor = System.Drawing.Color.Red;
			this.label7.Name = "label7";
			// 
			// _chooseFolder
			// 
			resources.ApplyResources(this._chooseFolder, "_chooseFolder");
			this._chooseFolder.Name = "_chooseFolder";
			this._chooseFolder.UseVisualStyleBackColor = true;
			this._chooseFolder.Click += new System.EventHandler(this.OnChooseFolderClick);
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _logLocation
			// 
			resources.ApplyResources(this._logLocation, "_logLocation");
			this._logLocation.Name = "_logLocation";
			this._logLocation.TextChanged += new System.EventHandler(this.ConfigurationChanged);
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// _gbHostRegistration
			// 
			this._gbHostRegistration.Controls.Add(this.label4);
			this._gbHostRegistration.Controls.Add(this._hostNameAsterisk);
			this._gbHostRegistration.Controls.Add(this._hostName);
			this._gbHostRegistration.Controls.Add(this.label2);
			this._gbHostRegistration.Controls.Add(this.m_detailsTextBox);
			this._gbHostRegistration.Controls.Add(this._registerHost);
			this._gbHostRegistration.Controls.Add(this.label3);
			resources.ApplyResources(this._gbHostRegistration, "_gbHostRegistration");
			this._gbHostRegistration.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._gbHostRegistration.Name = "_gbHostRegistration";
			this._gbHostRegistration.TabStop = false;
			// 
			// label4
			// 
			this.label4.AutoEllipsis = true;
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// _hostNameAsterisk
			// 
			resources.ApplyResources(this._hostNameAsterisk, "_hostNameAsterisk");
			this._hostNameAsterisk.ForeColor = System.Drawing.Color.Red;
			this._hostNameAsterisk.Name = "_hostNameAsterisk";
			// 
			// _hostName
			// 
			resources.ApplyResources(this._hostName, "_hostName");
			this._hostName.Name = "_hostName";
			this._hostName.ReadOnly = true;
			this._hostName.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// m_detailsTextBox
			// 
			resources.ApplyResources(this.m_detailsTextBox, "m_detailsTextBox");
			this.m_detailsTextBox.Name = "m_detailsTextBox";
			// 
			// _registerHost
			// 
			resources.ApplyResources(this._registerHost, "_registerHost");
			this._registerHost.AutoEllipsis = true;
			this._registerHost.Name = "_registerHost";
			this._registerHost.UseVisualStyleBackColor = true;
			this._registerHost.Click += new System.EventHandler(this.OnRegisterHostClick);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.AutoEllipsis = true;
			this.label3.Name = "label3";
			// 
			// panel4
			// 
			resources.ApplyResources(this.panel4, "panel4");
			this.panel4.Name = "panel4";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this._gbHostSettings);
			this.panel3.Controls.Add(this.panel5);
			this.panel3.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// _gbHostSettings
			// 
			this._gbHostSettings.Controls.Add(this._lblDomainStar);
			this._gbHostSettings.Controls.Add(this._helpLinkHostDomain);
			this._gbHostSettings.Controls.Add(this._hostDomain);
			this._gbHostSettings.Controls.Add(this._hostDomainLabel);
			this._gbHostSettings.Controls.Add(this._lblPswdStar);
			this._gbHostSettings.Controls.Add(this._helpLinkHostPassword);
			this._gbHostSettings.Controls.Add(this._hostPassword);
			this._gbHostSettings.Controls.Add(this._hostPasswordLabel);
			this._gbHostSettings.Controls.Add(this.label6);
			this._gbHostSettings.Controls.Add(this._helpLinkHostUserName);
			this._gbHostSettings.Controls.Add(this._hostUserName);
			this._gbHostSettings.Controls.Add(this._hostUserNameLabel);
			resources.ApplyResources(this._gbHostSettings, "_gbHostSettings");
			this._gbHostSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._gbHostSettings.Name = "_gbHostSettings";
			this._gbHostSettings.TabStop = false;
			// 
			// _lblDomainStar
			// 
			resources.ApplyResources(this._lblDomainStar, "_lblDomainStar");
			this._lblDomainStar.ForeColor = System.Drawing.Color.Red;
			this._lblDomainStar.Name = "_lblDomainStar";
			// 
			// _hostDomainLabel
			// 
			this._hostDomainLabel.AutoEllipsis = true;
			resources.ApplyResources(this._hostDomainLabel, "_hostDomainLabel");
			this._hostDomainLabel.Name = "_hostDomainLabel";
			// 
			// _lblPswdStar
			// 
			resources.ApplyResources(this._lblPswdStar, "_lblPswdStar");
			this._lblPswdStar.ForeColor = System.Drawing.Color.Red;
			this._lblPswdStar.Name = "_lblPswdStar";
			// 
			// _hostPasswordLabel
			// 
			this._hostPasswordLabel.AutoEllipsis = true;
			resources.ApplyResources(this._hostPasswordLabel, "_hostPasswordLabel");
			this._hostPasswordLabel.Name = "_hostPasswordLabel";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.ForeColor = System.Drawing.Color.Red;
			this.label6.Name = "label6";
			// 
			// _hostUserNameLabel
			// 
			this._hostUserNameLabel.AutoEllipsis = true;
			resources.ApplyResources(this._hostUserNameLabel, "_hostUserNameLabel");
			this._hostUserNameLabel.Name = "_hostUserNameLabel";
			// 
			// panel5
			// 
			resources.ApplyResources(this.panel5, "panel5");
			this.panel5.Name = "panel5";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this._helpLinkAlmServer);
			this.groupBox1.Controls.Add(this._almServerUrl);
			this.groupBox1.Controls.Add(this._almServerUrlLabel);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.ForeColor = System.Drawing.Color.Red;
			this.label5.Name = "label5";
			// 
			// _almServerUrlLabel
			// 
			this._almServerUrlLabel.AutoEllipsis = true;
			resources.ApplyResources(this._almServerUrlLabel, "_almServerUrlLabel");
			this._almServerUrlLabel.Name = "_almServerUrlLabel";
			// 
			// Proxy
			// 
			this.Proxy.Controls.Add(this.groupBoxProxy);
			resources.ApplyResources(this.Proxy, "Proxy");
			this.Proxy.Name = "Proxy";
			this.Proxy.UseVisualStyleBackColor = true;
			// 
			// groupBoxProxy
			// 
			this.groupBoxProxy.Controls.Add(this._proxyServerProtocol);
			this.groupBoxProxy.Controls.Add(this.label11);
			this.groupBoxProxy.Controls.Add(this._proxyType);
			this.groupBoxProxy.Controls.Add(this.label10);
			this.groupBoxProxy.Controls.Add(this._proxyPasswordTextBox);
			this.groupBoxProxy.Controls.Add(this._passwordProxyLabel);
			this.groupBoxProxy.Controls.Add(this.label9);
			this.groupBoxProxy.Controls.Add(this._proxyUserNameTextBox);
			this.groupBoxProxy.Controls.Add(this._userNameProxyLabel);
			this.groupBoxProxy.Controls.Add(this._proxyRequiresPassword);
			this.groupBoxProxy.Controls.Add(this.label13);
			this.groupBoxProxy.Controls.Add(this._proxyPort);
			this.groupBoxProxy.Controls.Add(this.label12);
			this.groupBoxProxy.Controls.Add(this._proxyServer);
			this.groupBoxProxy.Controls.Add(this._proxyServerLabel);
			this.groupBoxProxy.Controls.Add(this._manualProxyRadioButton);
			this.groupBoxProxy.Controls.Add(this._noProxyButton);
			resources.ApplyResources(this.groupBoxProxy, "groupBoxProxy");
			this.groupBoxProxy.Name = "groupBoxProxy";
			this.groupBoxProxy.TabStop = false;
			// 
			// _proxyServerProtocol
			// 
			this._proxyServerProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this._proxyServerProtocol, "_proxyServerProtocol");
			this._proxyServerProtocol.FormattingEnabled = true;
			this._proxyServerProtocol.Items.AddRange(new object[] {
            resources.GetString("_proxyServerProtocol.Items"),
            resources.GetString("_proxyServerProtocol.Items1")});
			this._proxyServerProtocol.Name = "_proxyServerProtocol";
			this._proxyServerProtocol.SelectedIndexChanged += new System.EventHandler(this.OnProxyServerProtocolChanged);
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.ForeColor = System.Drawing.Color.Red;
			this.label11.Name = "label11";
			// 
			// _proxyType
			// 
			this._proxyType.AutoEllipsis = true;
			resources.ApplyResources(this._proxyType, "_proxyType");
			this._proxyType.Name = "_proxyType";
			// 
			// label10
			// 
			resources.ApplyResources(this.label10, "label10");
			this.label10.ForeColor = System.Drawing.Color.Red;
			this.label10.Name = "label10";
			// 
			// _proxyPasswordTextBox
			// 
			resources.ApplyResources(this._proxyPasswordTextBox, "_proxyPasswordTextBox");
			this._proxyPasswordTextBox.BackColor = System.Drawing.Color.White;
			this._proxyPasswordTextBox.Name = "_proxyPasswordTextBox";
			this._proxyPasswordTextBox.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// _passwordProxyLabel
			// 
			this._passwordProxyLabel.AutoEllipsis = true;
			resources.ApplyResources(this._passwordProxyLabel, "_passwordProxyLabel");
			this._passwordProxyLabel.Name = "_passwordProxyLabel";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.ForeColor = System.Drawing.Color.Red;
			this.label9.Name = "label9";
			// 
			// _proxyUserNameTextBox
			// 
			resources.ApplyResources(this._proxyUserNameTextBox, "_proxyUserNameTextBox");
			this._proxyUserNameTextBox.BackColor = System.Drawing.Color.White;
			this._proxyUserNameTextBox.Name = "_proxyUserNameTextBox";
			this._proxyUserNameTextBox.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// _userNameProxyLabel
			// 
			this._userNameProxyLabel.AutoEllipsis = true;
			resources.ApplyResources(this._userNameProxyLabel, "_userNameProxyLabel");
			this._userNameProxyLabel.Name = "_userNameProxyLabel";
			// 
			// _proxyRequiresPassword
			// 
			resources.ApplyResources(this._proxyRequiresPassword, "_proxyRequiresPassword");
			this._proxyRequiresPassword.Name = "_proxyRequiresPassword";
			this._proxyRequiresPassword.UseVisualStyleBackColor = true;
			this._proxyRequiresPassword.CheckedChanged += new System.EventHandler(this.OnproxyRequiresPasswordCheckedChanged);
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// _proxyPort
			// 
			resources.ApplyResources(this._proxyPort, "_proxyPort");
			this._proxyPort.BackColor = System.Drawing.Color.White;
			this._proxyPort.Name = "_proxyPort";
			this._proxyPort.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.ForeColor = System.Drawing.Color.Red;
			this.label12.Name = "label12";
			// 
			// _proxyServer
			// 
			resources.ApplyResources(this._proxyServer, "_proxyServer");
			this._proxyServer.BackColor = System.Drawing.Color.White;
			this._proxyServer.Name = "_proxyServer";
			this._proxyServer.TextChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// _proxyServerLabel
			// 
			this._proxyServerLabel.AutoEllipsis = true;
			resources.ApplyResources(this._proxyServerLabel, "_proxyServerLabel");
			this._proxyServerLabel.Name = "_proxyServerLabel";
			// 
			// _manualProxyRadioButton
			// 
			resources.ApplyResources(this._manualProxyRadioButton, "_manualProxyRadioButton");
			this._manualProxyRadioButton.Name = "_manualProxyRadioButton";
			this._manualProxyRadioButton.UseVisualStyleBackColor = true;
			this._manualProxyRadioButton.CheckedChanged += new System.EventHandler(this.OnManualProxyRadioButtonCheckedChanged);
			// 
			// _noProxyButton
			// 
			resources.ApplyResources(this._noProxyButton, "_noProxyButton");
			this._noProxyButton.Checked = true;
			this._noProxyButton.Name = "_noProxyButton";
			this._noProxyButton.TabStop = true;
			this._noProxyButton.UseVisualStyleBackColor = true;
			this._noProxyButton.CheckedChanged += new System.EventHandler(this.ServerConfigurationChanged);
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._OK, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this._Cancel, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// _OK
			// 
			this._OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._OK, "_OK");
			this._OK.Name = "_OK";
			this._OK.UseVisualStyleBackColor = true;
			this._OK.Click += new System.EventHandler(this.OnOkClick);
			// 
			// _Cancel
			// 
			this._Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._Cancel, "_Cancel");
			this._Cancel.Name = "_Cancel";
			this._Cancel.UseVisualStyleBackColor = true;
			this._Cancel.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(this.tabControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.tabControl1.ResumeLayout(false);
			this.General.ResumeLayout(false);
			this._gbLogSettings.ResumeLayout(false);
			this._gbLogSettings.PerformLayout();
			this._gbHostRegistration.ResumeLayout(false);
			this._gbHostRegistration.PerformLayout();
			this.panel3.ResumeLayout(false);
			this._gbHostSettings.ResumeLayout(false);
			this._gbHostSettings.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.Proxy.ResumeLayout(false);
			this.groupBoxProxy.ResumeLayout(false);
			this.groupBoxProxy.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion		
	}
}
