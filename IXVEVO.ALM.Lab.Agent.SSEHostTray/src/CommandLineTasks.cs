/*
 * Turns key=value command-line switches into actions. The constructor parses the switches into
 * fields, and DoCommandLineTasks then runs the steps those fields select, in a fixed order. The
 * configuration is written first, and a modify install then stops the service. Next, either the
 * settings dialog opens (UILevel above 3) or the host is registered through SilentExecuter and the
 * service started. Full and modify installs may reboot and then run the tray form, which blocks
 * until it closes. An elevated re-run, flagged by the rerun switch, reads configs from an existing
 * named memory-mapped file and passes them to the settings dialog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.RemoteService;
using IXVEVO.ALM.Lab.Agent.Common.Util;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    internal class CommandLineTasks
    {
        private string InstallUserName = string.Empty;
        private string ServerName = string.Empty;
        private string HostUserName = string.Empty;
        private string HostUserPassword = string.Empty;
        private string HostUserDomain = string.Empty;
        private string HostName = string.Empty;
        private string LogLocation = string.Empty;
        private string LogLevel = string.Empty;
        private bool IsInteractive = false;
        private int UILevel = 0;
        private bool ShouldRegister = false;
        private bool EnableAutoLogon = false;
        private string Message = null;
        private bool UseFixedKey = false;
        private string[] _originalArgs;
        private bool _isFullInstallation = false;
        private bool _isModifyInstallation = false;
        private MainForm _settingsDialog;
        private bool _isConfigurableHostName = false;
        private bool SupressReboot = false;
        /// <summary>
        /// Number of bytes read from the memory-mapped file, taken from the middle part of the
        /// rerun switch; it stays 0 when that switch is absent or malformed.
        /// </summary>
        private int _ConfigMmfSize = 0;
        /// <summary>
        /// Configs read from the memory-mapped file, in entry order; null means nothing was read,
        /// and null is what the dialog receives in that case.
        /// </summary>
        private List<string> _elevatedSelfConfigs = null;
        /// <summary>
        /// Action named by the rerun switch. Any value but None keeps InitializeConfigurationFile
        /// from saving, and ShowSettingsDialog resets it to None once it has passed it on.
        /// </summary>
        private ElevatedReRunAction _reRunAction = ElevatedReRunAction.None;

        internal MainForm SettingsDialog { get { return _settingsDialog; } }
        /// <summary>
        /// Set by any rerun switch, even one whose value lacks the three colon-separated parts; the
        /// mapping name then stays empty and reading from it fails.
        /// </summary>
        internal bool IsElevatedReRun { get; private set; } = false;
        private string _ConfigMmfName = string.Empty;

        public CommandLineTasks(string[] args)
        {
            // Arguments are parsed before _originalArgs is stored. A malformed size or action in
            // the rerun value makes int.Parse or Enum.Parse throw out of the constructor.
            ParseArguments(args);
            _originalArgs = args;
        }

        //Performs all needed tasks according to the command line arguments.
        public void DoCommandLineTasks()
        {
            // Configuration is written first, so StopService, registration and the UI all see the
            // values passed on the command line; a start with no switches (the tray at logon)
            // leaves it as it is.
            if (_originalArgs.Length > 0)
            {
                InitializeConfigurationFile();
            }

            // On a modify install the service is stopped after the new configuration is saved, and
            // it is started again only through the register path below.
            if (_isModifyInstallation)
            {
                StopService();
            }

            // IsInteractive takes precedence over register=1; in that case this method neither
            // registers nor starts the service.
            if (IsInteractive)
            {
                ShowSettingsDialog(isRunningInIstallationContext:true);
            }
            else if (ShouldRegister)
            {
                RegisterHost();
                StartService();
            }
            
            if (_isFullInstallation || _isModifyInstallation)
            {
                // A reboot happens only for UILevel exactly 2 with autologin=1, unless
                // reboot=ReallySuppress was given. For example, UILevel=2 autologin=1 full=1
                // reboots, while UILevel=3 with the same switches does not.
                if (UILevel == 2 && EnableAutoLogon && SupressReboot == false)
                {
                    Reboot();
                }
            }
            
            if (_isFullInstallation || _isModifyInstallation)
            {
                // Application.Run inside this call blocks until the form closes, so on full or
                // modify installs the re-run branch below runs only afterwards.
                StartTrayApplication(isRunningInIstallationContext:false);
            }

            if (IsElevatedReRun == true)
            {
                this._elevatedSelfConfigs = null;  // default value: extraction will be attempted
                // Configs are read only for the RegisterHost and Ok actions; for any other action
                // the dialog gets null.
                if (_reRunAction == ElevatedReRunAction.RegisterHost || _reRunAction == ElevatedReRunAction.Ok)
                {
                    try
                    {
                        GetConfigsFromMmf();
                    }
                    catch (Exception)
                    {
                        // okay, the elevated re-run can't be configured like that
                    }
                }
                // Runs whether or not the read succeeded, with the list left null on failure.
                ShowSettingsDialog(isRunningInIstallationContext: false);
            }
        }

        /// <summary>
        /// If elevated rerun, then the mmf should be opened and configs extracted
        /// </summary>
        private void GetConfigsFromMmf()
        {
            // Reads _ConfigMmfSize bytes from the start of the mapping and decodes them as UTF-16,
            // so a size of 20 bytes gives 10 characters. The text is split on '|' into entries of
            // two base64 parts separated by ':'. The second part of each entry is decoded as UTF-8
            // and appended in entry order.
            Trace.TraceInformation("SSEHostTray GetConfigsFromMmf started");
            try
            {
                using (MemoryMappedFile mmf = MemoryMappedFile.OpenExisting(this._ConfigMmfName))
                {
                    Trace.TraceInformation("SSEHostTray GetConfigsFromMmf mmf opened");
                    using (MemoryMappedViewAccessor accessor = mmf.CreateViewAccessor())
                    {
                        Trace.WriteLine("SSEHostTray GetConfigsFromMmf ViewAccessor created");
                        byte[] arr = new byte[this._ConfigMmfSize];
                        accessor.ReadArray<byte>(0, arr, 0, this._ConfigMmfSize);
                        string readConfigs = Encoding.Unicode.GetString(arr);
                        string[] configsWithIndex = readConfigs.Split('|');
                        this._elevatedSelfConfigs = new List<string>();
                        foreach (var configWithIndex in configsWithIndex)
                        {
                            // An entry without ':', including an empty one left by a trailing '|',
                            // makes pair[1] throw. The whole list then falls back to null rather
                            // than keeping the earlier entries.
                            string[] pair = configWithIndex.Split(':');
                            string indexInString = Encoding.UTF8.GetString(System.Convert.FromBase64String(pair[0]));
                            string configInString = Encoding.UTF8.GetString(System.Convert.FromBase64String(pair[1]));
                            this._elevatedSelfConfigs.Add(configInString);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a missing mapping, discards partial results, so the
                // dialog sees null.
                this._elevatedSelfConfigs = null;
                Trace.TraceWarning("SSEHostTray GetConfigsFromMmf failed: " + e.Message);
            }
            // The event named MmfName is opened or created and then set whether or not reading
            // succeeded, so anything waiting on that name is released either way. AutoReset means
            // each Set releases a single waiter.
            EventWaitHandle hasBeenRead = new EventWaitHandle(false, EventResetMode.AutoReset, "MmfName");
            Trace.TraceInformation("SSEHostTray GetConfigsFromMmf finished, informing");
            hasBeenRead.Set();
        }

        /// <summary>
        /// Splits each argument into a key, matched case-insensitively, and a value. Malformed or
        /// unknown arguments are traced and skipped. A later duplicate overwrites an earlier one,
        /// except autologin, which only accumulates.
        /// </summary>
        private void ParseArguments(string[] args)
        {
            foreach (string arg in args)
            {
                // A value containing '=' splits into more than two parts and is rejected, so
                // base64 padding or URLs with queries can't be passed. A password may itself
                // contain '=', so only its first '=' ends the key.
                string[] splited = arg.Split('=');
                if (splited.Length > 2 && splited[0].ToLower() == "hostuserpassword")
                {
                    splited = arg.Split(new[] { '=' }, 2);
                }
                string key, value;
                if (splited.Length == 2)
                {
                    key = splited[0];
                    value = splited[1];
                }
                else
                {
                    Trace.TraceError("Cannot parse argument {0}", arg);
                    continue;
                }


                switch (key.ToLower())
                {
                    case "installusername":
                        // An empty value skips the switch and keeps any earlier install user.
                        if (string.IsNullOrEmpty(value)) continue;
                        InstallUserName = value;
                        break;
                    case "servername":
                        ServerName = value;
                        break;
                    case "hostusername":
                        HostUserName = value;
                        break;
                    case "hostuserpassword":
                        // The value is passed through DPAPIUtilities.ProtectString at parse time,
                        // so only its result is stored here and later written to the
                        // configuration.
                        HostUserPassword = DPAPIUtilities.ProtectString(value, "Random");
                        break;
                    case "hostuserdomain":
                        HostUserDomain = value;
                        break;
                    case "hostname":
                        // Marks that the host name came from the command line, even when the value
                        // is empty; only a full install copies this flag into the configuration.
                        _isConfigurableHostName = true;
                        HostName = value;
                        break;
                    case "loglocation":
                        LogLocation = value;
                        break;
                    case "loglevel":
                        LogLevel = value;
                        break;
                    case "register":
                        // Only the exact value 1 enables registration; any other value, such as
                        // true, disables it. The full and modify switches work the same way.
                        ShouldRegister = value == "1";
                        break;
                    case "autologin":
                        // OR-ed, so once any autologin=1 has appeared, a later autologin=0 cannot
                        // turn it off.
                        EnableAutoLogon |= (value == "1");
                        break;
                    case "uilevel":
                        if (int.TryParse(value, out UILevel))
                        {
                            //Less or equal than 3 is silent(i.e. there is no UI during registration)
                            //Above 3, there is progress bar during registration
                            IsInteractive = UILevel > 3;
                        }
                        else
                        {
                            // A non-numeric value resets UILevel to 0 and leaves IsInteractive as
                            // any earlier uilevel switch set it.
                            UILevel = 0;
                            Trace.TraceError("UILevel arg is not valid: {0}", arg);
                        }
                        break;
                    case "message":
                        Message = value;
                        break;
                    case "usefixedkey":
                        // Only an uppercase Y matches; y or 1 leave the flag false.
                        UseFixedKey = value == "Y";
                        break;
                    case "full":
                        _isFullInstallation = (value == "1");
                        break;
                    case "modify":
                        _isModifyInstallation = (value == "1");
                        break;
                    case "reboot":
                        // Only the exact text ReallySuppress suppresses the reboot; any other
                        // value, including an empty one, allows it.
                        SupressReboot = !string.IsNullOrEmpty(value) && value == "ReallySuppress";
                        break;
                    case "rerun":
                        // The expected form is name:size:action. For example, X:2048:Ok gives
                        // mapping name X, a 2048-byte read and the Ok action; any other number of
                        // parts leaves all three at their defaults.
                        string[] rerunParams = value.Split(':');
                        if (rerunParams.Length == 3)
                        {
                            Trace.TraceInformation($"SSEHostTray elevated rerun: {string.Join(":", rerunParams)}");
                            this._ConfigMmfName = rerunParams[0];
                            this._ConfigMmfSize = int.Parse(rerunParams[1]);
                            this._reRunAction = (ElevatedReRunAction) Enum.Parse(typeof(ElevatedReRunAction), rerunParams[2]);
                        }
                        IsElevatedReRun = true;
                        break;
                    default:
                        Trace.TraceError("Cannot parse argument {0}", arg);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies the parsed switches into the HostConfig and LogConfig sections. A full install
        /// writes every host field, blank ones included. Other runs overwrite only the fields whose
        /// switch was given a non-empty value. The log location and log level are rewritten on
        /// every call.
        /// </summary>
        private void InitializeConfigurationFile()
        {
            SSEHostConfiguration hostConfig = 
                (SSEHostConfiguration)HostUtilities.AgentConfiguration.GetSection("HostConfig");
            LoggerConfiguration logConfig = 
                (LoggerConfiguration)HostUtilities.AgentConfiguration.GetSection("LogConfig");

            if (_isFullInstallation)
            {
                // Only a full install derives a new service name, computed from the install user.
                hostConfig.ServiceName = HostUtilities.GenerateServiceName(InstallUserName);
            }

            if (_isFullInstallation || ServerName != string.Empty)
            {
                hostConfig.AlmUri = ServerName;
            }

            if (_isFullInstallation || HostUserName != string.Empty)
            {
                hostConfig.HostUserName = HostUserName;
            }
            
            if (_isFullInstallation || HostUserPassword != string.Empty)
            {
                hostConfig.HostPassword = HostUserPassword;
            }

            if (_isFullInstallation || HostUserDomain != string.Empty)
            {
                hostConfig.HostDomain = HostUserDomain;
            }

            if (_isFullInstallation || HostName != string.Empty)
            {
                // A full install without a hostname switch falls back to HostUtilities.HostName
                // rather than writing an empty name.
                hostConfig.HostName = string.IsNullOrEmpty(HostName) ? HostUtilities.HostName : HostName;
            }

            if (_isFullInstallation && _isConfigurableHostName)
            {
                // This only ever sets the flag to true; an existing true value is never cleared
                // here.
                hostConfig.ConfigurableHostName = _isConfigurableHostName;
            }

            //Log configuration file related with Full installation mode
            if (!string.IsNullOrEmpty(InstallUserName) && LogLocation == string.Empty)
            {
                // For example, InstallUserName=lab with no loglocation gives
                // DefaultLogFilesLocation followed by a space and lab.
                logConfig.LogFilesLocation = string.Format(@"{0} {1}", LoggerConfiguration.DefaultLogFilesLocation, InstallUserName);
            }
            else
            {
                // Without an install user, an explicit loglocation is used; otherwise the default
                // location is written, replacing any custom one already stored.
                logConfig.LogFilesLocation = (LogLocation != string.Empty) ? LogLocation : LoggerConfiguration.DefaultLogFilesLocation;
            }
            
            // A missing or unparsable level resets the stored level to the default, not to its
            // previous value.
            logConfig.LogLevel = (VerifyLogLevel(LogLevel)) ? LogLevel : LoggerConfiguration.DefaultLogLevel;

            if (_isFullInstallation || _isModifyInstallation)
            {
                // Other runs leave the stored auto-logon setting unchanged.
                hostConfig.EnableAutoLogon = EnableAutoLogon;
            }

            // if elevated rerun of self, then we don't save any config
            //Save configuration file
            if (_reRunAction == ElevatedReRunAction.None)
            {
                HostUtilities.AgentConfiguration.Save();
            }
        }

        /// <summary>
        /// Accepts any TraceLevel name in any case, such as verbose or Error, and Enum.TryParse
        /// also accepts numeric text such as 3. Empty text is rejected.
        /// </summary>
        private bool VerifyLogLevel(string logLevel)
        {
            TraceLevel traceLevel;
            return (logLevel != string.Empty && Enum.TryParse(logLevel, true, out traceLevel));
        }

        /// <summary>
        /// Sets the service restart to restart on failure(if it is not set yet).
        /// </summary>
        private void SetServiceToRestartOnFailure()
        {
            using (ServiceControlManager SCM = new ServiceControlManager())
            {
                // Checking first means SetRestartOnFailure is called only when the service does
                // not already have it.
                if (!SCM.HasRestartOnFailure(HostUtilities.ServiceName))
                {
                    SCM.SetRestartOnFailure(HostUtilities.ServiceName);
                }
            }
        }

        //Shows the settings dialog.
        public void ShowSettingsDialog(bool isRunningInIstallationContext)
        {
            // Does nothing when the process has no interactive desktop, as when it runs as a
            // service; no form is created then and SettingsDialog stays null.
            if (Environment.UserInteractive)
            {
                // These calls must come before any form is created, because
                // SetCompatibleTextRenderingDefault throws once a window exists.
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                _settingsDialog = new MainForm();
                _settingsDialog.IsRunningInIstallationContext = isRunningInIstallationContext;
                // The re-run action is handed over once and then cleared, so any later dialog in
                // this process behaves as an ordinary one.
                ElevatedReRunAction reRunAction = this._reRunAction;
                this._reRunAction = ElevatedReRunAction.None;
                _settingsDialog.ShowSettingsDialog(_elevatedSelfConfigs, reRunAction);
            }
        }

        private void RegisterHost()
        {
            // The original arguments are parsed again, keys in any case as in ParseArguments.
            SilentExecuter silentExecuter = new SilentExecuter(_originalArgs);
            // Registration failures are traced or shown inside Run. An argument without '=' or a
            // duplicate key throws from the SilentExecuter constructor, which ParseArguments would
            // only have skipped.
            silentExecuter.Run();
        }

        //Creates a new tray object
        private void StartTrayApplication(bool isRunningInIstallationContext)
        {
            // Reuses the form the settings dialog created, so the visual-style calls, which must
            // precede any window, run only when no form exists yet.
            if (_settingsDialog == null)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                _settingsDialog = new MainForm();
            }

            _settingsDialog.IsRunningInIstallationContext = isRunningInIstallationContext;
            // Blocks until the form closes, serving as the tray's message loop.
            Application.Run(_settingsDialog);
        }

        //Attempt to start the service.
        private void StartService()
        {
            // An already running service returns early. Other failures, including the 30-second
            // wait running out, are only traced, so DoCommandLineTasks continues with its later
            // steps.
            using (ServiceController controller = new ServiceController(HostUtilities.ServiceName))
            {
                try
                {
                    // Start on a running service would throw, so this returns early. Reading the
                    // status throws too where the service is missing (or there is no service
                    // control, as under Mono), so it is read inside the try.
                    if (controller.Status == ServiceControllerStatus.Running)
                    {
                        Trace.TraceInformation("Service already running.");
                        return;
                    }

                    controller.Start();

                    // wait for the service to change into RUNNING status.
                    controller.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                    Trace.TraceInformation("Service started successfully.");
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
        }

        //Stop agent service
        private void StopService()
        {
            // An already stopped service returns early. An error or a wait longer than 35 seconds
            // is traced and swallowed, so the modify install goes on while the service may still
            // be running.
            using (ServiceController controller = new ServiceController(HostUtilities.ServiceName))
            {
                try
                {
                    if (controller.Status == ServiceControllerStatus.Stopped)
                    {
                        Trace.TraceInformation("Service already stopped.");
                        return;
                    }

                    controller.Stop();

                    //Service timeout set to 35 seconds
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(35));
                    Trace.TraceInformation("Service stopped successfully.");
                }
                catch (Exception ex)
                {
                    Trace.TraceError(ex.Message);
                }
            }
        }

        private void Reboot()
        {
            // The implementation is whatever the service registry resolves; its privilege step is
            // called before the shutdown is started.
            IShutdownHelper shutdownHelper = ServicesRegistry.Resolve<IShutdownHelper>();
            shutdownHelper.GetPrivilegeForShutdown();
            shutdownHelper.InitiateSystemShutdown();
        }
    }
}
