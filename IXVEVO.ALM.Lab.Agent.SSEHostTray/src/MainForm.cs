/*
 * Runs a tray application that starts and stops a Windows service and edits its settings. A notify
 * icon with a context menu drives the service through a ServiceController and opens a settings
 * dialog for log, server URL, host account, host name and proxy values kept in HostUtilities
 * configuration objects. The form stays hidden unless m_showAllowed opens the gate in
 * SetVisibleCore, and closing only hides it until Exit sets m_exitingApp. Edits set
 * ConfigurationsChanged, and server-related edits also clear _registered; OK validates, saves and
 * may offer to register and start or restart the service. When a privileged step is needed without
 * administrator rights, the process relaunches itself with the "runas" verb, passes pending edits
 * through a named memory-mapped file, exits, and the new instance restores the edits and replays
 * the action from Load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
	public partial class MainForm : Form
	{
		private NotifyIcon m_notifyicon;
		private ContextMenu m_contextMenu;
		/// <summary>
		/// Created only when the monitor is enabled in host configuration, so it stays null
		/// otherwise; ShowMonitor_Click and Dispose both guard for that.
		/// </summary>
		private MonitorForm m_monitorForm;
		/// <summary>
		/// Bound to the configured service name; ServiceController caches Status, so every reader
		/// below calls Refresh before looking at it.
		/// </summary>
		private ServiceController m_serviceController;

		/// <summary>
		/// Stays null unless the monitor is enabled, in which case it is also the only item added
		/// under that condition in InitializeContextMenu.
		/// </summary>
		private MenuItem m_menuShowMonitor = null;
		private MenuItem m_menuStartService = null;
		private MenuItem m_menuStopService = null;
		private MenuItem m_menuSettings = null;
		private MenuItem m_menuAbout = null;
		private MenuItem m_menuExit = null;

		/// <summary>
		/// Set only by Exit_Click; MainForm_FormClosing lets a close proceed only when this is true
		/// and otherwise turns it into a hide.
		/// </summary>
		private bool m_exitingApp = false;
		/// <summary>
		/// Gate read by SetVisibleCore: while false, any attempt to show the form is forced to
		/// hidden.
		/// </summary>
		private bool m_showAllowed = false;
		/// <summary>
		/// Backing field; OnOkClick and OnRegisterHostClick read it directly so the shield logic in
		/// the property setter is not triggered by those checks.
		/// </summary>
		private bool _configurationsChanged = false;
		/// <summary>
		/// True while LoadConfiguration fills the controls, so the TextChanged events raised by
		/// loading do not add elevation shields to the buttons.
		/// </summary>
		private bool _inLoadingConfigurations = false;
		/// <summary>
		/// Starts true; every server-related edit sets it false, and RegisterHost sets it true
		/// again once the register call returns, even when that call reports warnings.
		/// BeforeClosing uses it to decide whether to offer registration.
		/// </summary>
		private bool _registered = true;
		/// <summary>
		/// Set by RestartService; while true, ServiceStatus reports a restart and
		/// ServiceStatusCompleted starts the service once the stop wait ends.
		/// </summary>
		private bool _restartingService = false;

		/// <summary>
		/// Cache for IsRunAsAdmin; null means the role check has not run yet.
		/// </summary>
		private bool? _runAsAdmin = null;

		/// <summary>
		/// Setting true from a process without administrator rights, outside loading, puts the
		/// elevation shield on OK and Register; setting false never removes a shield once drawn.
		/// </summary>
		private bool ConfigurationsChanged
		{
			get { return _configurationsChanged; }
			set
			{
				_configurationsChanged = value;
				if (_configurationsChanged && !IsRunAsAdmin && !_inLoadingConfigurations)
				{
					AddShieldToButton(_OK);
					AddShieldToButton(_registerHost);
					_shieldFlag = true;
				}
			}
		}

		/// <summary>
		/// Checks the current Windows identity for membership in the built-in Administrators role
		/// on first use and returns the cached answer afterwards.
		/// </summary>
		private bool IsRunAsAdmin
		{
			get
			{
				if (_runAsAdmin == null)
				{
					var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
					var principal = new System.Security.Principal.WindowsPrincipal(identity);
					_runAsAdmin = principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
				}
				return (bool)_runAsAdmin;
			}
		}

		private LoggerConfiguration _agentLoggerConfiguration = null;
		/// <summary>
		/// Fetched lazily from the agent configuration's log section and kept for the life of the
		/// form; it can be null, which PopulateLogLevelCombo and LoadConfiguration both allow for.
		/// </summary>
		private LoggerConfiguration AgentLoggerConfiguration
		{
			get
			{
				if (_agentLoggerConfiguration == null)
				{
					_agentLoggerConfiguration = (LoggerConfiguration)HostUtilities.AgentConfiguration.GetSection(ConfigurationSections.SectionsEnum.LogConfig.ToString());
				}

				return _agentLoggerConfiguration;
			}
		}

		/// <summary>
		/// Read from host configuration on every access rather than cached, so each caller sees the
		/// current value.
		/// </summary>
		private bool MonitorEnabled
		{
			get
			{
				return HostUtilities.HostConfiguration.EnableMonitor;
			}
		}

		/// <summary>
		/// Also read live; it drives which host account fields are enabled and whether domain and
		/// password are validated.
		/// </summary>
		private bool AutoLogonEnabled
		{
			get
			{
				return HostUtilities.HostConfiguration.EnableAutoLogon;
			}
		}

		/// <summary>
		/// Returns whatever the host name box holds, which RegisterHost passes into the
		/// registration configuration.
		/// </summary>
		private string HostName
		{
			get
			{
				return _hostName.Text;
			}
		}

		/// <summary>
		/// Maps the free-text details box, which is passed as the first argument of
		/// RegistrationConfiguration and carried across an elevated relaunch.
		/// </summary>
		private string Message
		{
			get
			{
				return m_detailsTextBox.Text;
			}
			set
			{
				m_detailsTextBox.Text = value;
			}
		}

		private bool _isRunningInIstallationContext = false;
		/// <summary>
		/// Set by the caller; when true, ShowSettingsDialog opens the modal dialog, and a failed OK
		/// keeps the window on screen instead of hiding it.
		/// </summary>
		public bool IsRunningInIstallationContext
		{
			get { return _isRunningInIstallationContext; }
			set { _isRunningInIstallationContext = value; }
		}

		/// <summary>
		/// InitializeComponent must run first because every later step touches its controls; the
		/// context menu is built before the notify icon because the icon attaches m_contextMenu.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			m_serviceController = new ServiceController(HostUtilities.HostConfiguration.ServiceName);

			if (MonitorEnabled)
			{
				m_monitorForm = new MonitorForm();
			}

			InitializeContextMenu();
			InitializeNotifyIcon();

			InitializeHostNameConfiguration();

			InitializeAutoLogonRelatedGUI();
		}

		/// <summary>
		/// Fills an empty configured host name with the machine's host name and saves the
		/// configuration at once; the name box becomes editable, with a required marker, only when
		/// the configuration allows it.
		/// </summary>
		private void InitializeHostNameConfiguration()
		{
			// Handle case when host name is empty. When configuring the SSE Host tray in the installation context
			// then an empty host name can exist. In this case initialize the host name to the computer name.
			if (string.IsNullOrEmpty(HostUtilities.HostConfiguration.HostName))
			{
				HostUtilities.HostConfiguration.HostName = HostUtilities.HostName;
				HostUtilities.AgentConfiguration.Save();
			}

			bool configurableHostName = HostUtilities.HostConfiguration.ConfigurableHostName;
			_hostName.ReadOnly = !configurableHostName;
			_hostNameAsterisk.Visible = configurableHostName;
		}		

		/// <summary>
		/// Accumulates across OK clicks whether anything was saved; it is cleared only once the
		/// window actually hides, so cancelling the prompt makes the next OK prompt again even with
		/// no new edits.
		/// </summary>
		private bool _promptOnClosing = false;

		/// <summary>
		/// elevatedConfigs is non-null only in a relaunched instance; it is applied after
		/// LoadConfiguration so the carried edits override the saved values, and setting those
		/// controls fires the change handlers that mark the configuration changed and the host
		/// unregistered.
		/// </summary>
		public void ShowSettingsDialog(List<string> elevatedConfigs = null, ElevatedReRunAction rerunAction = ElevatedReRunAction.None)
		{
			m_showAllowed = true;
			LoadConfiguration();
			InitializeAutoLogonRelatedGUI();
			if (elevatedConfigs != null)
			{
				RestoreElevatedConfigs(elevatedConfigs);
				_reRunAction = rerunAction;
			}

			// The modal dialog opens for the installation context or an Ok or RegisterHost replay;
			// a StartService or StopService replay runs directly without ever showing the form.
			if (this.IsRunningInIstallationContext || rerunAction == ElevatedReRunAction.Ok || rerunAction == ElevatedReRunAction.RegisterHost)
			{
				ShowDialog();
				// Closing the gate after the modal loop ends keeps later stray Show calls hidden
				// until Settings_Click opens it again.
				m_showAllowed = false;
			}
			else
			{
				m_showAllowed = false;
				if (rerunAction == ElevatedReRunAction.StartService)
				{
					StartService();
				}
				else if (rerunAction == ElevatedReRunAction.StopService)
				{
					StopService();
				}
			}
		}

		private bool _shieldFlag = false;
		private const uint BCM_SETSHIELD = 0x0000160C;
		/// <summary>
		/// FlatStyle.System hands drawing to the native button, which is required for BCM_SETSHIELD
		/// to display the elevation shield; the nonzero last argument turns the shield on.
		/// </summary>
		private void AddShieldToButton(Button btn)
		{
			btn.FlatStyle = FlatStyle.System;
			Win32Api.SendMessage(btn.Handle, BCM_SETSHIELD, 0, 0xFFFFFFFF);
		}

		/// <summary>
		/// Domain and password, their labels, help links and required markers are active only when
		/// auto logon is enabled; help link colour follows the same state, Navy when active and
		/// Gray when not.
		/// </summary>
		private void InitializeAutoLogonRelatedGUI()
		{
			//Auto login related GUI
			_lblPswdStar.Visible = _lblDomainStar.Visible = AutoLogonEnabled;
			_hostPasswordLabel.Enabled = _hostDomainLabel.Enabled = AutoLogonEnabled;
			_hostPassword.Enabled = _hostDomain.Enabled = AutoLogonEnabled;
			_helpLinkHostPassword.Enabled = _helpLinkHostDomain.Enabled = AutoLogonEnabled;
			_helpLinkHostPassword.ForeColor = _helpLinkHostDomain.ForeColor = (AutoLogonEnabled ? Color.Navy : Color.Gray);

			if (!AutoLogonEnabled)
			{
				// Controls.Find searches nested children because these controls sit inside group
				// boxes; the first match is taken, so the designer names must stay unchanged.
				toolTip1.SetToolTip(this.Controls.Find("_helpLinkHostUserName", true)[0], Messages.AutoLogonDisabledUserNameTooltip);
				toolTip1.SetToolTip(this.Controls.Find("_hostUserName", true)[0], Messages.AutoLogonDisabledUserNameTooltip);
			}
		}

		/// <summary>
		/// Updates items that are related to the service
		/// </summary>
		private void UpdateContextMenuItems()
		{
			try
			{
				// Start is offered only when the service is Stopped and Stop only when Running, so
				// pending states disable both.
				m_serviceController.Refresh();
				m_menuStartService.Enabled = m_serviceController.Status == ServiceControllerStatus.Stopped;
				m_menuStopService.Enabled = m_serviceController.Status == ServiceControllerStatus.Running;
			}
			catch
			{
				// Any failure reading the service, for example when it is not installed, leaves
				// both service items disabled.
				m_menuStartService.Enabled = false;
				m_menuStopService.Enabled = false;
			}
		}

		/// <summary>
		/// Used in order to avoid blocking the UI
		/// </summary>
		/// <param name="status"></param>
		private void AsyncWaitForStatus(ServiceControllerStatus status)
		{
			// Runs WaitForStatus on a worker thread so the UI keeps responding; because the worker
			// is created on the UI thread, the completion handler runs back on the UI thread.
			BackgroundWorker bw = new BackgroundWorker();
			bw.DoWork += new DoWorkEventHandler(WorkerDoWork);
			bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ServiceStatusCompleted);
			bw.RunWorkerAsync(status);
		}

		/// <summary>
		/// Runs whether the wait succeeded or not, since a timeout only lands in e.Error, which is
		/// not inspected; during a restart this is the end of the stop phase, so the service is
		/// started next.
		/// </summary>
		private void ServiceStatusCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			UpdateNotificationText();

			if (_restartingService)
			{
				_restartingService = false;
				StartService();
			}
		}

		private void WorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// Waits at most 30 seconds; on timeout WaitForStatus throws, and BackgroundWorker
			// captures that for the completion event.
			m_serviceController.WaitForStatus((ServiceControllerStatus)e.Argument, new TimeSpan(0, 0, 30));
		}

		/// <summary>
		/// Creates the nofify icon
		/// </summary>
		private void InitializeNotifyIcon()
		{
			m_notifyicon = new NotifyIcon();
			m_notifyicon.Visible = true;
			// Loads the icon from an embedded resource located through this form's type.
			m_notifyicon.Icon = new System.Drawing.Icon(this.GetType(), "lab_service_app_icon.ico");
			m_notifyicon.ContextMenu = m_contextMenu;
			m_notifyicon.DoubleClick += NotifyiconDoubleClick;
			m_notifyicon.BalloonTipShown += NotifyiconBalloonTipShown;
			m_notifyicon.MouseMove += NotifyiconMouseMove;
			UpdateNotificationText();
		}

		/// <summary>
		/// Refreshes the tooltip text without a balloon so hovering shows current status without
		/// popping a notification.
		/// </summary>
		private void NotifyiconMouseMove(object sender, MouseEventArgs e)
		{
			UpdateNotificationText(false);
		}

		/// <summary>
		/// Passes false because showing a balloon from here would raise this event again in a loop.
		/// </summary>
		private void NotifyiconBalloonTipShown(object sender, EventArgs e)
		{
			UpdateNotificationText(false);
		}

		public void NotifyiconDoubleClick(object sender, EventArgs e)
		{
			Settings_Click(null, null);
		}

		private void UpdateNotificationText(bool showBalloon = true)
		{
			m_notifyicon.BalloonTipTitle = HostUtilities.HostConfiguration.ServiceName;
			m_notifyicon.BalloonTipText = ServiceStatus;

			// NotifyIcon.Text in .NET Framework rejects text over 63 characters, so a long service
			// name plus status can make this assignment throw.
			m_notifyicon.Text = string.Format("{0}{1}{2}", HostUtilities.HostConfiguration.ServiceName, Environment.NewLine, ServiceStatus);

			if (showBalloon)
			{
				// Requests a balloon shown for 2000 ms; Windows may adjust the actual display
				// time.
				m_notifyicon.ShowBalloonTip(2000);
			}

		}

		/// <summary>
		/// Create the context menu
		/// </summary>
		private void InitializeContextMenu()
		{
			// Items are inserted at a running index so the monitor entry and its separator slot in
			// only when enabled; "-" produces a separator.
			m_contextMenu = new ContextMenu();
			int i = 0;

			if (MonitorEnabled)
			{
				m_menuShowMonitor = new MenuItem(Messages.MonitorMenuItem, new EventHandler(ShowMonitor_Click));
			}
			
			m_menuStartService = new MenuItem(Messages.StartServiceMenuItem, new EventHandler(StartServiceClick));
			m_menuStopService = new MenuItem(Messages.StopServiceMenuItem, new EventHandler(StopServiceClick));
			m_menuSettings = new MenuItem(Messages.SettingsMenuItem, new EventHandler(Settings_Click));
			m_menuAbout = new MenuItem(Messages.AboutMenuItem, new System.EventHandler(OnAboutClick));
			m_menuExit = new MenuItem(Messages.ExitMenuItem, new System.EventHandler(Exit_Click));

			//Handle Double Click
			m_menuSettings.DefaultItem = true;

			//Add the menu items to the context menu
			m_contextMenu.MenuItems.Add(i++, m_menuSettings);
			// Start and Stop are added enabled here; BeforeContextMenuPopup sets their real state
			// each time the menu opens.
			m_contextMenu.MenuItems.Add(i++, m_menuStartService);
			m_contextMenu.MenuItems.Add(i++, m_menuStopService);
			m_contextMenu.MenuItems.Add(i++, new MenuItem("-"));

			if (MonitorEnabled)
			{
				m_contextMenu.MenuItems.Add(i++, m_menuShowMonitor);
				m_contextMenu.MenuItems.Add(i++, new MenuItem("-"));
			}

			m_contextMenu.MenuItems.Add(i++, m_menuAbout);
			m_contextMenu.MenuItems.Add(i++, new MenuItem("-"));
			m_contextMenu.MenuItems.Add(i++, m_menuExit);

			m_contextMenu.Popup += BeforeContextMenuPopup;

		}

		/// <summary>
		/// Reports a restart while _restartingService is set without querying the service; any
		/// state besides the four handled ones gives an empty string, and any failure gives the
		/// not-available message.
		/// </summary>
		private string ServiceStatus
		{
			get
			{
				try
				{
					if (_restartingService)
					{
						return Messages.RestartingServiceStatus;
					}
					
					m_serviceController.Refresh();
					switch (m_serviceController.Status)
					{
						case (ServiceControllerStatus.Running):
							{
								return Messages.RunningServiceStatus;
							}
						case (ServiceControllerStatus.StartPending):
							{
								return Messages.StartingServiceStatus;
							}

						case (ServiceControllerStatus.Stopped):
							{
								return Messages.StoppedServiceStatus;
							}
						case (ServiceControllerStatus.StopPending):
							{
								return Messages.StoppingServiceStatus;
							}
						default:
							{
								return "";
							}
					}
				}
				catch
				{
					return Messages.ServiceStatusIsNotAvailable;
				}
			}
		}

		/// <summary>
		/// Populates the log level combo, in which one can select the desired log level.
		/// </summary>
		private void PopulateLogLevelCombo()
		{
			// TraceLevel values are listed in declaration order, Off, Error, Warning, Info,
			// Verbose, which matches their numeric values 0 to 4, so the enum value can be used as
			// SelectedIndex. Example: a stored "verbose" parses case-insensitively to Verbose,
			// index 4; an unparsable value falls back to Error, index 1.
			_logLevel.DataSource = Enum.GetValues(typeof(TraceLevel));

			TraceLevel logLevel = TraceLevel.Error;

			if (AgentLoggerConfiguration != null && !Enum.TryParse(AgentLoggerConfiguration.LogLevel, true, out logLevel))
			{
				logLevel = TraceLevel.Error;				
			}

			_logLevel.SelectedIndex = (int)logLevel;
		}

		private void LoadConfiguration()
		{
			try
			{
				// Filling the controls fires their TextChanged handlers; this flag stops shields
				// being added, but ServerConfigurationChanged still clears _registered for any
				// field whose text actually changes.
				_inLoadingConfigurations = true;

				PopulateLogLevelCombo();

				// Falls back to the logger's default location when the section is missing or its
				// location is empty.
				_logLocation.Text = (
					AgentLoggerConfiguration == null ||
					string.IsNullOrEmpty(AgentLoggerConfiguration.LogFilesLocation)
					) ? LoggerConfiguration.DefaultLogFilesLocation : AgentLoggerConfiguration.LogFilesLocation;

				_hostName.Text = HostUtilities.HostConfiguration.HostName;
				_almServerUrl.Text = HostUtilities.HostConfiguration.AlmUri;

				_hostUserName.Text = HostUtilities.HostConfiguration.HostUserName;
				// Stored passwords are DPAPI-protected; the same second argument is used here and
				// in SaveConfiguration so the value round-trips.
				_hostPassword.Text = DPAPIUtilities.UnprotectString(HostUtilities.HostConfiguration.HostPassword, "Random");
				_hostDomain.Text = HostUtilities.HostConfiguration.HostDomain;

				LoadProxySettings();

				// Clears the flag the load events just set, so a freshly loaded dialog counts as
				// unchanged.
				ConfigurationsChanged = false;
			}
			finally
			{
				// Reset in finally so a failed load does not leave later edits ignored by the
				// shield logic.
				_inLoadingConfigurations = false;
			}
		}

		/// <summary>
		/// Saves the configuration and returns *true* if configuration was changed (and saved)
		/// </summary>
		private bool SaveConfiguration()
		{			
			// Does nothing and returns false when no edit was made. The log level is stored as the
			// combo text, an enum name such as "Warning", which PopulateLogLevelCombo parses back.
			if (ConfigurationsChanged)
			{
				// Save configurations
				AgentLoggerConfiguration.LogFilesLocation = _logLocation.Text;
				AgentLoggerConfiguration.LogLevel = _logLevel.Text;
				HostUtilities.HostConfiguration.AlmUri = _almServerUrl.Text;

				HostUtilities.HostConfiguration.HostUserName = _hostUserName.Text;
				HostUtilities.HostConfiguration.HostPassword = DPAPIUtilities.ProtectString(_hostPassword.Text, "Random");
				HostUtilities.HostConfiguration.HostDomain = _hostDomain.Text;

				HostUtilities.HostConfiguration.HostName = _hostName.Text;

				// Proxy settings are applied before Save; an invalid proxy address throws here,
				// after the in-memory fields were assigned but before anything is written to disk.
				SaveProxySettings();

				HostUtilities.AgentConfiguration.Save();

				// The URL is added to the in-memory autocomplete list only after a successful
				// save.
				_almServerUrl.AutoCompleteCustomSource.Add(_almServerUrl.Text);
				ConfigurationsChanged = false;

				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Saves the server URL configuration after a successful host registration, because at this time switching to a different server URL does not have any affect.
		/// </summary>
		private void SaveServerUrlAndHostNameConfiguration()
		{
			// Save server URL configuration
			if (ConfigurationsChanged)
			{
				// Writes only server URL, host name and proxy settings; log and account fields
				// stay unsaved and ConfigurationsChanged stays true, so a later OK still saves
				// everything.
				HostUtilities.HostConfiguration.AlmUri = _almServerUrl.Text;

				// Save host name configuration
				HostUtilities.HostConfiguration.HostName = _hostName.Text;

				SaveProxySettings();

				// Save configurations
				HostUtilities.AgentConfiguration.Save();

				_almServerUrl.AutoCompleteCustomSource.Add(_almServerUrl.Text);
			}
		}
		#region Proxy
		private const String HTTP_PROTOCOL = "http";
		private const String HTTPS_PROTOCOL = "https";

		/// <summary>
		/// Lower-case scheme used when building the proxy URI; kept in step with the upper-case
		/// combo items by OnProxyServerProtocolChanged.
		/// </summary>
		String _proxyProtocol = HTTP_PROTOCOL;

		private void LoadProxySettings()
		{
			// Preselects HTTP so the combo has a value even when no proxy address is configured;
			// setting SelectedItem also fires OnProxyServerProtocolChanged.
			_proxyServerProtocol.SelectedItem = HTTP_PROTOCOL.ToUpper();

			// Setting these check states fires their handlers, which enable or disable the
			// matching proxy fields.
			_manualProxyRadioButton.Checked = HostUtilities.DefaultProxyConfiguration.Enabled;
			_proxyRequiresPassword.Checked = HostUtilities.ProxyConfiguration.Enabled;

			_proxyUserNameTextBox.Text = HostUtilities.ProxyConfiguration.ProxyUserName;
			_proxyPasswordTextBox.Text = DPAPIUtilities.UnprotectString(HostUtilities.ProxyConfiguration.ProxyPassword, "Random");

			if (HostUtilities.DefaultProxyConfiguration.Proxy.ProxyAddress != null)
			{
				_proxyServer.Text = HostUtilities.DefaultProxyConfiguration.Proxy.ProxyAddress.DnsSafeHost;
				_proxyPort.Text = HostUtilities.DefaultProxyConfiguration.Proxy.ProxyAddress.Port.ToString();
				_proxyProtocol = HostUtilities.DefaultProxyConfiguration.Proxy.ProxyAddress.Scheme;
				_proxyServerProtocol.SelectedItem = _proxyProtocol.ToUpper();
			}
		}

		/// <summary>
		/// User name and password are saved whether or not authentication is ticked; the address is
		/// rebuilt only for a manual proxy.
		/// </summary>
		private void SaveProxySettings()
		{
			HostUtilities.ProxyConfiguration.Enabled = false;
			if (_proxyRequiresPassword.Checked)
			{
				HostUtilities.ProxyConfiguration.Enabled = true;
			}

			HostUtilities.ProxyConfiguration.ProxyUserName = _proxyUserNameTextBox.Text;
			HostUtilities.ProxyConfiguration.ProxyPassword = DPAPIUtilities.ProtectString(_proxyPasswordTextBox.Text, "Random");

			if (_manualProxyRadioButton.Checked)
			{
				HostUtilities.DefaultProxyConfiguration.Enabled = true;
				try
				{
					HostUtilities.DefaultProxyConfiguration.Proxy.ProxyAddress = new Uri(_proxyProtocol + "://" + _proxyServer.Text + ":" + _proxyPort.Text);
				}
				catch (UriFormatException ex)
				{
					throw new Exception(Messages.ProxyUrlNotValid, ex);
				}
			}
			else
			{
				HostUtilities.DefaultProxyConfiguration.Enabled = false;
			}
		}
		#endregion

		/// <summary>
		/// Restarts by stopping first; ServiceStatusCompleted starts the service once the stop wait
		/// ends, and a failed stop clears the flag so no start follows.
		/// </summary>
		private void RestartService()
		{
			_restartingService = true;
			UpdateNotificationText();

			if (!StopService())
			{
				_restartingService = false;
			}
		}

		/// <summary>
		/// Pending replay action set by ShowSettingsDialog and consumed once by
		/// ReRunElevatedAction.
		/// </summary>
		private ElevatedReRunAction _reRunAction = ElevatedReRunAction.None;
		private void MainForm_Load(object sender, EventArgs e)
		{
			// Puts initial focus on the server URL box.
			this.ActiveControl = _almServerUrl;

			// Any action but None means the process was relaunched elevated to finish a pending
			// action. The actions are queued with BeginInvoke so they run after the form is shown
			// and brought to the front.
			if (_reRunAction != ElevatedReRunAction.None)
			{
				this.BeginInvoke(new Action(() =>
				{					
					this.BringToFront();					
					Activate();
				}));

				ReRunElevatedAction();
			}
		}

		/// <summary>
		/// Posts the replay to the message queue so it runs after the form is on screen, and resets
		/// the action so showing the form again does not replay it twice.
		/// </summary>
		private void ReRunElevatedAction()
		{
			if (_reRunAction == ElevatedReRunAction.RegisterHost)
			{
                this.BeginInvoke(new Action(() =>
                {
                    RegisterHost();
                }));
				_reRunAction = ElevatedReRunAction.None;
			}
			else if (_reRunAction == ElevatedReRunAction.Ok)
			{
                this.BeginInvoke(new Action(() =>
                {
                    OnOkClick(null, null);
                }));
				_reRunAction = ElevatedReRunAction.None;
			}
		}

		/// <summary>
		/// One-shot switch: when false, the next close request keeps the window visible, then it is
		/// set back to true.
		/// </summary>
		private bool _allowHide = true;

		/// <summary>
		/// OK and Cancel carry DialogResult values, so their clicks also arrive here; unless the
		/// application is exiting, the close becomes a hide and is cancelled.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!m_exitingApp)
			{
				//If not existing, just hide the window
				if (_allowHide)
				{
					this.Hide();
				}

				_allowHide = true;
				e.Cancel = true; //don't allow "full" close
			}
		}

		/// <summary>
		/// Called if needed to save some configurations before closing the window
		/// </summary>
		/// <returns>Returns true if it is ok to close the window</returns>
		private bool BeforeClosing()
		{
			bool closeWindow = true;

			String message = Messages.RegisterAndStart;
			m_serviceController.Refresh();
			if (m_serviceController.Status == ServiceControllerStatus.Running)
			{
				if (!_registered)
				{
					message = Messages.RegisterAndRestart;
				}
				else
				{
					message = Messages.RestartService;
				}
			}
			else if (m_serviceController.Status == ServiceControllerStatus.Stopped)
			{
				if (!_registered)
				{
					message = Messages.RegisterAndStart;
				}
				else
				{
					message = Messages.StartService;
				}
			}

			DialogResult result = MessageBox.Show(message,
				IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages.AgentMessages.LabServiceName,
				MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Question
				);

			// Yes registers first when needed and starts or restarts only if registration
			// succeeded, using the status read above; No closes with no service action, and Cancel
			// keeps the window open.
			if (result == DialogResult.Yes)
			{
				if (!_registered)
				{
					closeWindow = RegisterHost();
				}

				if (closeWindow)
				{
					if (m_serviceController.Status == ServiceControllerStatus.Stopped)
					{
						StartService();
					}
					else if (m_serviceController.Status == ServiceControllerStatus.Running)
					{
						RestartService();
					}
				}
			}
			else if (result == DialogResult.Cancel)
			{
				closeWindow = false;
			}

			return closeWindow;
		}

		/// <summary>
		/// Checked only for a manual proxy: server and port must be non-empty, and a user name is
		/// required when authentication is ticked.
		/// </summary>
		private bool VeirfyProxySeetingsInput(out String error)
		{
			if (_manualProxyRadioButton.Checked)
			{
				if (String.IsNullOrEmpty(_proxyServer.Text) ||
					String.IsNullOrEmpty(_proxyPort.Text))
				{
					error = Messages.ServerProxyCantBeEmpty;
					return false;
				}

				if (_proxyRequiresPassword.Checked)
				{
					if (String.IsNullOrEmpty(_proxyUserNameTextBox.Text))
					{
						error = Messages.ProxyUserNameNotSet;
						return false;
					}

				}
			}

			error = String.Empty;
			return true;
		}

		/// <summary>
		/// Runs every check and collects all failures, one per line, into a single exception, which
		/// OnOkClick catches and shows; domain and password are checked only with auto logon
		/// enabled.
		/// </summary>
		private void VerifyInput()
		{
			string error = null;
			StringBuilder errorFound = new StringBuilder();
			if (!VerifyServerUrl(out error))
			{
				errorFound.AppendLine(error);
			}

			if (!VerifyUserName(out error))
			{
				errorFound.AppendLine(error);
			}

			if (!VerifyLogLocation(out error))
			{
				errorFound.AppendLine(error);
			}

			if (AutoLogonEnabled)
			{
				if (!VerifyDomainName(out error))
				{
					errorFound.AppendLine(error);
				}

				if (!VerifyPassword(out error))
				{
					errorFound.AppendLine(error);
				}
			}

			if (!VerifyHostName(out error))
			{
				errorFound.AppendLine(error);
			}

			if (!VeirfyProxySeetingsInput(out error))
			{
				errorFound.AppendLine(error);
			}

			error = errorFound.ToString();
			if (error != string.Empty)
			{
				throw new Exception(error);
			}
		}

		private bool VerifyHostName(out string error)
		{
			string hostName = _hostName.Text;

			if (string.IsNullOrEmpty(hostName))
			{
				error = Messages.EmptyHostName;
				return false;
			}

			// Rejects spaces and a fixed set of punctuation. Example: "lab host" fails on the
			// space, while "lab-01" passes.
			if (hostName.Contains(" ") || hostName.Contains("\\") || hostName.Contains("/") ||
				hostName.Contains(":") || hostName.Contains("\"") || hostName.Contains("?") ||
				hostName.Contains("'") || hostName.Contains("<") || hostName.Contains(">") ||
				hostName.Contains("|") || hostName.Contains("*") || hostName.Contains("%") ||
				hostName.Contains("^") || hostName.Contains(",") || hostName.Contains("!") ||
				hostName.Contains("{") || hostName.Contains("}") || hostName.Contains("(") ||
				hostName.Contains(")") || hostName.Contains(";") || hostName.Contains("=") ||
				hostName.Contains("#"))
			{
				error = Messages.HostNameInvalidCharacters;
				return false;
			}

			error = null;
			return true;
		}

		private bool VerifyDomainName(out string error)
		{
			if (string.IsNullOrEmpty(_hostDomain.Text))
			{
				error = Messages.EmptyDomainName;
				return false;
			}

			error = null;
			return true;
		}

		private bool VerifyPassword(out string error)
		{
			if (string.IsNullOrEmpty(_hostPassword.Text))
			{
				error = Messages.EmptyPasswordName;
				return false;
			}

			error = null;
			return true;
		}

		private bool VerifyUserName(out string error)
		{
			if (string.IsNullOrEmpty(_hostUserName.Text))
			{
				error = Messages.EmptyUserName;
				return false;
			}

			if (_hostUserName.Text.Contains("\\"))
			{
				error = Messages.UserNameNotValid;
				return false;
			}

			error = null;
			return true;
		}

		private bool VerifyLogLocation(out string error)
		{
			if (string.IsNullOrEmpty(_logLocation.Text))
			{
				error = Messages.LogLocationNotValid;
				return false;
			}

			error = null;
			return true;
		}

		private bool VerifyServerUrl(out string error)
		{
			Regex serverUrlRegex = new Regex(@"^(http|https)\://[a-zA-Z0-9\-\.][a-zA-Z0-9\-\.]*(:[0-9][0-9]*)?/qcbin$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
			if (!serverUrlRegex.IsMatch(_almServerUrl.Text))
			{
				error = Messages.ServerUrlNotValid;
				return false;
			}

			error = null;
			return true;
		}

		/// <summary>
		/// Checks only the server URL, not the full input, then saves URL, host name and proxy
		/// before registering. It returns false only for a failed call that carries warnings; a
		/// false result with no warnings still reports the request as sent. The boolean tells
		/// BeforeClosing whether to go on to the service step.
		/// </summary>
		private bool RegisterHost()
		{
			try
			{
				string error = null;
				if (VerifyServerUrl(out error))
				{
					SaveServerUrlAndHostNameConfiguration();

					HostRegistrator registrator = new HostRegistrator(new RegistrationConfiguration(Message, HostName, false));
					string registrationWarnings;

					// Register host
					bool registerHostResult = registrator.Register(out registrationWarnings);

					_registered = true;

					if (!registerHostResult && !String.IsNullOrEmpty(registrationWarnings))
					{
						MessageBox.Show(registrationWarnings, Messages.ErrorMessageCaption);
						return false;
					}
					else
					{
						MessageBox.Show(Messages.RegistrationRequestSent);
						return true;
					}
				}
				else
				{
					MessageBox.Show(error, Messages.ErrorMessageCaption);
					return false;
				}

			}
			catch (Exception exception)
			{
				string userMessage = exception.Message;

				// Maps known remote failures to friendlier text; an EntityNotFoundException with
				// an inner exception shows the inner message instead.
				if (exception is IXVEVO.PC.BL.RemoteExceptions.EntityNotFoundException &&
				exception.InnerException != null)
				{
					userMessage = exception.InnerException.Message;
				}
				else if (exception is IXVEVO.PC.BL.RemoteExceptions.ProxyAuthenticationRequiredException)
				{
					userMessage = Messages.ProxyAuthenticaionError;
				}
				else if (exception is IXVEVO.PC.BL.RemoteExceptions.ServerUnavailableException)
				{
					// The first Format fills the newline into the proxy hint; the joined text is
					// then formatted again with the server URL.
					string extraMessage = string.Format(Messages.ProxySettingsNotSet, Environment.NewLine);
					userMessage = string.Format(Messages.ServerUnavailable + extraMessage, _almServerUrl.Text);
				}
				else if (exception is IXVEVO.PC.Common.Exceptions.PCRemoteException)
				{
					userMessage = Messages.InternalServerError;
				}

				string errorMessage = string.Format(Messages.ErrorRegisteringHost, Environment.NewLine, Environment.NewLine, userMessage);

				Trace.TraceError(errorMessage);
				MessageBox.Show(errorMessage, Messages.ErrorMessageCaption);
				return false;
			}
		}

		/// <summary>
		/// Without administrator rights the process relaunches elevated and exits; if the relaunch
		/// is refused, it falls through and tries to start the service in this process.
		/// </summary>
		private void StartService()
		{
			if (!IsRunAsAdmin && StartElevatedSelf(ElevatedReRunAction.StartService))
			{
				this.Hide();
				Environment.Exit(0);
				return;
			}

			try
			{
				m_serviceController.Start();
				AsyncWaitForStatus(ServiceControllerStatus.Running);
			}
			catch (Exception exc)
			{
				MessageBox.Show(string.Format(Messages.FailedToStartService, Environment.NewLine, exc), Messages.ErrorMessageCaption);
			}
		}

		/// <summary>
		/// Returns true when the stop was requested or handed to an elevated instance, and false
		/// after a failure, which RestartService uses to cancel the pending start.
		/// </summary>
		private bool StopService()
		{
			if (!IsRunAsAdmin && StartElevatedSelf(ElevatedReRunAction.StopService))
			{
				this.Hide();
				Environment.Exit(0);
				return true;
			}

			try
			{
				m_serviceController.Stop();
				AsyncWaitForStatus(ServiceControllerStatus.Stopped);
			}
			catch (Exception exc)
			{
				MessageBox.Show(string.Format(Messages.FailedToStopService, Environment.NewLine, exc), Messages.ErrorMessageCaption);
				return false;
			}

			return true;
		}

		private void ConfigurationChanged(object sender, EventArgs e)
		{
			ConfigurationsChanged = true;
		}

		/// <summary>
		/// Any change that affects registration marks the host unregistered before marking the
		/// configuration changed.
		/// </summary>
		private void ServerConfigurationChanged(object sender, EventArgs e)
		{
			_registered = false;
			ConfigurationChanged(sender, e);
		}

		private void LogLevelChanged(object sender, EventArgs e)
		{
			ConfigurationsChanged = true;
		}

		/// <summary>
		/// The list must hold at least 15 entries, in the insertion order used by
		/// SaveElevatedConfigs: log location, log level, URL, user, password, domain, host name,
		/// message, then seven proxy values.
		/// </summary>
		private void RestoreElevatedConfigs(List<string> configs)
		{
			_logLocation.Text = configs[0];
			_logLevel.Text = configs[1];
			_almServerUrl.Text = configs[2];
			_hostUserName.Text = configs[3];
			_hostPassword.Text = configs[4];
			_hostDomain.Text = configs[5];
			_hostName.Text = configs[6];
			Message = configs[7];
			// The flags travel as bool.ToString output, "True" or "False", so they are compared
			// ignoring case.
			_manualProxyRadioButton.Checked = string.Equals(configs[8], "true", StringComparison.OrdinalIgnoreCase);
			_proxyRequiresPassword.Checked = string.Equals(configs[9], "true", StringComparison.OrdinalIgnoreCase);
			_proxyUserNameTextBox.Text = configs[10];
			_proxyPasswordTextBox.Text = configs[11];
			_proxyServer.Text = configs[12];
			_proxyPort.Text = configs[13];
			_proxyServerProtocol.SelectedItem = configs[14];
		}

		//https://stackoverflow.com/questions/325595/is-it-possible-to-send-data-between-two-appdomains-in-one-process-without-seria/320833#320833
		//https://stackoverflow.com/questions/1758814/how-can-i-pass-data-between-appdomains-very-fast
		//https://stackoverflow.com/questions/51358945/alternate-method-to-create-memory-mapped-file-with-erroraccessdenied-with-out-u?rq=1
		//https://stackoverflow.com/questions/33661033/createfilemapping-with-low-integrity-level-cannot-be-opened-from-high-integrit

		//https://docs.microsoft.com/en-us/windows/win32/secauthz/access-tokens
		//https://docs.microsoft.com/en-us/windows/win32/secauthz/access-rights-and-access-masks
		//https://docs.microsoft.com/en-us/windows/win32/secauthz/security-identifiers

		//https://stackoverflow.com/questions/51400326/memory-mapped-file-no-longer-works-when-the-application-executable-is-copied-to
		//https://docs.microsoft.com/en-us/windows/win32/secauthz/access-control-model
		//https://docs.microsoft.com/en-us/windows/win32/secauthz/mandatory-integrity-control

		internal static readonly string MmfName = "DATA" + Process.GetCurrentProcess().Id.ToString();
		/// <summary>
		/// Each key and value is Base64 of its UTF-8 bytes, so the ':' and '|' delimiters cannot
		/// occur inside them. Example: key "logLevel" with value "Error" becomes
		/// bG9nTGV2ZWw=:RXJyb3I=; pairs are joined with '|' and the trailing one is removed. The
		/// returned size counts UTF-16 characters at two bytes each, for example 40 bytes for 20
		/// characters.
		/// </summary>
		private int SaveElevatedConfigs(out MemoryMappedFile mmfBuffer)
		{
			int bufsize = 0;

			// Space is not allowed as delimiter
			Dictionary<string, string> configs = new Dictionary<string, string>
			{
				{ "logFilesLocation", _logLocation.Text },
				{ "logLevel", _logLevel.Text },
				{ "almuri", _almServerUrl.Text },
				{ "hostUserName", _hostUserName.Text },
				{ "hostPassword", _hostPassword.Text },
				{ "hostDomain", _hostDomain.Text },
				{ "hostName", _hostName.Text },
				{ "message", Message },
			};

			configs.Add("manualProxyRadioButton.Checked", _manualProxyRadioButton.Checked.ToString());
			configs.Add("proxyRequiresPassword", _proxyRequiresPassword.Checked.ToString());
			configs.Add("proxyUsername", _proxyUserNameTextBox.Text);
			configs.Add("proxyPassword", _proxyPasswordTextBox.Text);
			configs.Add("proxyServerAddress", _proxyServer.Text);
			configs.Add("proxyPort", _proxyPort.Text);
			configs.Add("proxyProtocol", _proxyServerProtocol.SelectedItem.ToString());

			StringBuilder sb = new StringBuilder();
			foreach (var key in configs.Keys)
			{
				sb.Append(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(key)));
				sb.Append(":");
				sb.Append(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(configs[key])));
				sb.Append('|');
			}
			if (sb.Length > 0)
			{
				sb.Remove(sb.Length - 1, 1);
			}
			var data = sb.ToString().ToCharArray();
			bufsize = data.Length * sizeof(char);

			//Write data
			mmfBuffer = MemoryMappedFile.CreateNew(MmfName, bufsize + 16);
			// Writes the characters from offset 0; the mapping itself is returned to the caller,
			// since a mapping created this way exists only while a handle to it stays open.
			using (var accessor = mmfBuffer.CreateViewAccessor())
			{
				accessor.WriteArray(0, data, 0, data.Length);
				accessor.Flush();
			}
			return bufsize;
		}

		/// <summary>
		/// For Ok and RegisterHost the pending edits are written to the mapping first; Start and
		/// Stop pass a size of 0. The same executable is started with "runas" and an argument such
		/// as rerun=DATA1234:40:Ok, naming the mapping, its byte size and the action.
		/// </summary>
		private bool StartElevatedSelf(ElevatedReRunAction reRunAction)
		{
			Trace.TraceInformation(String.Format("SSEHostTray StartElevatedSelf : {0}", (reRunAction).ToString()));
			MemoryMappedFile mmf = null;
			int bufsize = 0;
			if (reRunAction == ElevatedReRunAction.Ok || reRunAction == ElevatedReRunAction.RegisterHost)
			{
				bufsize = SaveElevatedConfigs(out mmf);
				Trace.TraceInformation(String.Format("SSEHostTray StartElevatedSelf mmf size {0}", (bufsize).ToString()));
			}

			try
			{
				var procStartInfo = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName);
				procStartInfo.Verb = "runas";
				procStartInfo.Arguments = String.Format("rerun={0}:{1}:{2}", MmfName, bufsize.ToString(), reRunAction.ToString());
				// If the user declines the elevation prompt, Process.Start throws; the catch then
				// releases the mapping and returns false, so the caller continues in this process.
				Process.Start(procStartInfo);

				if (reRunAction == ElevatedReRunAction.Ok || reRunAction == ElevatedReRunAction.RegisterHost)
				{
					// Waits up to 3 seconds on a named auto-reset event before this instance
					// exits, and proceeds whether or not the event was signalled.
					EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.AutoReset, "MmfName");
					Trace.TraceInformation("SSEHostTray wait for mmf config read");
					ewh.WaitOne(3000);
					Trace.TraceInformation("SSEHostTray GetConfigsFromMmf mmf informed");

					
					Trace.TraceInformation("SSEHostTray self elevated, quit this instance");
					ewh.Close();
				}				
			}
			catch
			{
				if (mmf != null)
				{
					mmf.Dispose();
				}
				Trace.TraceWarning("SSEHostTray StartElevatedSelf, not elevated, abandon elevation");
				return false;
			}

			return true;
		}

		

		/// <summary>
		/// Validation runs first so bad input is reported before any relaunch. With pending edits
		/// and no administrator rights, the work moves to an elevated instance and this process
		/// exits. Otherwise the configuration is saved and, when anything was saved now or earlier,
		/// the register and start prompt decides whether the window hides.
		/// </summary>
		private void OnOkClick(object sender, EventArgs e)
		{
			try
			{
				VerifyInput();

				if (_configurationsChanged && !IsRunAsAdmin && StartElevatedSelf(ElevatedReRunAction.Ok))
				{
					this.Hide();
					Environment.Exit(0);
					return;
				}

				bool savedConfigurations = SaveConfiguration();

				bool closeWindow = true;
				_promptOnClosing |= savedConfigurations;
				if (_promptOnClosing)
				{
					closeWindow = BeforeClosing();
				}

				if (closeWindow)
				{
					_promptOnClosing = false;
					Hide();
				}

			}
			catch (Exception ex)
			{
				Trace.TraceError("Failed to save configuration: {0}", ex);

				string message;
				// A configuration error caused by denied file access gets its own message; other
				// configuration errors get the cannot-be-saved text.
				if (ex is ConfigurationErrorsException)
				{
					if (ex.InnerException is UnauthorizedAccessException)
						message = string.Format(Messages.NoAccessToConfigurationFile, ex.Message);
					else
						message = string.Format(Messages.ConfigurationFileCannotBeSaved, ex.Message);
				}
				else
				{
					message = ex.Message;
				}

				MessageBox.Show(message, Messages.ErrorMessageCaption);

				// When the SSE Host tray is running in the install context, do not allow to hide it
				if (_isRunningInIstallationContext)
				{
					_allowHide = false;
				}
			}
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			this.Hide();
		}

		/// <summary>
		/// Relaunches elevated only when unsaved edits exist; with none, registration runs in this
		/// process.
		/// </summary>
		private void OnRegisterHostClick(object sender, EventArgs e)
		{
			if (!IsRunAsAdmin && (_configurationsChanged) && StartElevatedSelf(ElevatedReRunAction.RegisterHost))
			{
				this.Hide();
				Environment.Exit(0);
				return;
			}
			RegisterHost();
		}

		private void OnChooseFolderClick(object sender, EventArgs e)
		{
			// Setting the text fires ConfigurationChanged, so a chosen folder counts as an edit.
			if (_folderBrowserDialog.ShowDialog() == DialogResult.OK)
				_logLocation.Text = _folderBrowserDialog.SelectedPath;
		}

		/// <summary>
		/// Disables every proxy field, then re-enables them by current state, so the controls
		/// always match the radio button and checkbox; it also fires when the button is unchecked.
		/// </summary>
		private void OnManualProxyRadioButtonCheckedChanged(object sender, EventArgs e)
		{
			DisableProxyServer();
			DisableProxyUserNameAndPassword();

			if (_manualProxyRadioButton.Checked)
			{
				EnableProxyServer();
				if (_proxyRequiresPassword.Checked)
				{
					EnableProxyUserNameAndPassword();
				}
			}
			ServerConfigurationChanged(sender, e);
		}

		private void OnProxyServerProtocolChanged(object sender, EventArgs e)
		{
			_proxyProtocol = HTTP_PROTOCOL;
			// Any selection other than the upper-case HTTPS item maps to plain http.
			if (_proxyServerProtocol.SelectedItem.Equals(HTTPS_PROTOCOL.ToUpper()))
			{
				_proxyProtocol = HTTPS_PROTOCOL;
			}
			ServerConfigurationChanged(sender, e);
		}

		private void EnableProxyServer()
		{
			_proxyServer.Enabled = true;
			_proxyPort.Enabled = true;
			_proxyServerLabel.Enabled = true;
			_proxyRequiresPassword.Enabled = true;
			_proxyType.Enabled = true;
			_proxyServerProtocol.Enabled = true;
		}

		private void DisableProxyServer()
		{
			_proxyServer.Enabled = false;
			_proxyPort.Enabled = false;
			_proxyServerLabel.Enabled = false;
			_proxyRequiresPassword.Enabled = false;
			_proxyType.Enabled = false;
			_proxyServerProtocol.Enabled = false;
		}

		/// <summary>
		/// Credentials are enabled only while the box is ticked, and only if the proxy server
		/// fields are enabled too.
		/// </summary>
		private void OnproxyRequiresPasswordCheckedChanged(object sender, EventArgs e)
		{
			DisableProxyUserNameAndPassword();
			if (_proxyRequiresPassword.Checked)
			{
				EnableProxyUserNameAndPassword();
			}
			ServerConfigurationChanged(sender, e);
		}

		private void EnableProxyUserNameAndPassword()
		{
			_proxyUserNameTextBox.Enabled = true;
			_proxyPasswordTextBox.Enabled = true;
			_passwordProxyLabel.Enabled = true;
			_userNameProxyLabel.Enabled = true;
		}

		private void DisableProxyUserNameAndPassword()
		{
			_proxyUserNameTextBox.Enabled = false;
			_proxyPasswordTextBox.Enabled = false;
			_passwordProxyLabel.Enabled = false;
			_userNameProxyLabel.Enabled = false;
		}

		/// <summary>
		/// Keeps the form from appearing on its own, including at application start; only
		/// Settings_Click and ShowSettingsDialog open the gate.
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			if (!m_showAllowed)
			{
				value = false;
			}

			base.SetVisibleCore(value);
		}

		#region "ContextMenu Event handling"
		protected void BeforeContextMenuPopup(object sender, EventArgs e)
		{
			UpdateContextMenuItems();
		}

		protected void StartServiceClick(object sender, EventArgs e)
		{
			StartService();
		}

		protected void StopServiceClick(object sender, EventArgs e)
		{
			StopService();
		}

		protected void ShowMonitor_Click(object sender, EventArgs e)
		{
			if (MonitorEnabled)
			{
				m_monitorForm.Show();
			}
		}

		/// <summary>
		/// Reloads saved settings each time the dialog opens, discarding unsaved edits; the gate
		/// stays open afterwards.
		/// </summary>
		protected void Settings_Click(object sender, EventArgs e)
		{
			m_showAllowed = true;
			LoadConfiguration();
			Show();
		}

		protected void Exit_Click(object sender, EventArgs e)
		{
			m_exitingApp = true;

			// HACK: there is no other theoretical way except to show this window
			// (even if for a nano-second.)
			base.SetVisibleCore(true);
			// Calling the base SetVisibleCore bypasses the gate; with m_exitingApp set,
			// FormClosing then lets the close go through.
			Close();
		}

		private AboutForm m_aboutForm;
		/// <summary>
		/// Creates the about window once and reuses that instance on later clicks.
		/// </summary>
		protected void OnAboutClick(object sender, EventArgs e)
		{
			if (m_aboutForm == null)
			{
				m_aboutForm = new AboutForm();
			}
			m_aboutForm.Show();
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing &&
				(components != null))
			{
				components.Dispose();
			}

			// Disposing the notify icon removes it from the tray; the monitor form is released as
			// well when one was created.
			if (m_notifyicon != null)
			{
				m_notifyicon.Dispose();
			}

			if (m_monitorForm != null)
			{
				m_monitorForm.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
