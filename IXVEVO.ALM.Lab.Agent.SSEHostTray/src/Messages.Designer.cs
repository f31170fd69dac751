namespace IXVEVO.ALM.Lab.Agent.SSEHostTray {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("IXVEVO.ALM.Lab.Agent.SSEHostTray.Messages", typeof(Messages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to About.
        /// </summary>
        internal static string AboutMenuItem {
            get {
                return ResourceManager.GetString("AboutMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto logon is disabled: the host user name is used only to i....
        /// </summary>
        internal static string AutoLogonDisabledUserNameTooltip {
            get {
                return ResourceManager.GetString("AutoLogonDisabledUserNameTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration file cannot be saved: {0}.
        /// </summary>
        internal static string ConfigurationFileCannotBeSaved {
            get {
                return ResourceManager.GetString("ConfigurationFileCannotBeSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The domain cannot be empty..
        /// </summary>
        internal static string EmptyDomainName {
            get {
                return ResourceManager.GetString("EmptyDomainName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host name cannot be empty..
        /// </summary>
        internal static string EmptyHostName {
            get {
                return ResourceManager.GetString("EmptyHostName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password cannot be empty..
        /// </summary>
        internal static string EmptyPasswordName {
            get {
                return ResourceManager.GetString("EmptyPasswordName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user name cannot be empty..
        /// </summary>
        internal static string EmptyUserName {
            get {
                return ResourceManager.GetString("EmptyUserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ALM Lab Service.
        /// </summary>
        internal static string ErrorMessageCaption {
            get {
                return ResourceManager.GetString("ErrorMessageCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to register the host.{0}{1}{2}.
        /// </summary>
        internal static string ErrorRegisteringHost {
            get {
                return ResourceManager.GetString("ErrorRegisteringHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit.
        /// </summary>
        internal static string ExitMenuItem {
            get {
                return ResourceManager.GetString("ExitMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start the service.{0}{1}.
        /// </summary>
        internal static string FailedToStartService {
            get {
                return ResourceManager.GetString("FailedToStartService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to stop the service.{0}{1}.
        /// </summary>
        internal static string FailedToStopService {
            get {
                return ResourceManager.GetString("FailedToStopService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host name contains invalid characters (spaces or any of ....
        /// </summary>
        internal static string HostNameInvalidCharacters {
            get {
                return ResourceManager.GetString("HostNameInvalidCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The server failed to process the request (internal server er....
        /// </summary>
        internal static string InternalServerError {
            get {
                return ResourceManager.GetString("InternalServerError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The log location is not valid..
        /// </summary>
        internal static string LogLocationNotValid {
            get {
                return ResourceManager.GetString("LogLocationNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Monitor.
        /// </summary>
        internal static string MonitorMenuItem {
            get {
                return ResourceManager.GetString("MonitorMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is no access to the configuration file: {0}.
        /// </summary>
        internal static string NoAccessToConfigurationFile {
            get {
                return ResourceManager.GetString("NoAccessToConfigurationFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The proxy server refused the credentials (proxy authenticati....
        /// </summary>
        internal static string ProxyAuthenticaionError {
            get {
                return ResourceManager.GetString("ProxyAuthenticaionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}{0}If this host connects to the server through a proxy se....
        /// </summary>
        internal static string ProxySettingsNotSet {
            get {
                return ResourceManager.GetString("ProxySettingsNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The proxy server address is not valid..
        /// </summary>
        internal static string ProxyUrlNotValid {
            get {
                return ResourceManager.GetString("ProxyUrlNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The proxy user name cannot be empty..
        /// </summary>
        internal static string ProxyUserNameNotSet {
            get {
                return ResourceManager.GetString("ProxyUserNameNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Register the host and restart the service now?.
        /// </summary>
        internal static string RegisterAndRestart {
            get {
                return ResourceManager.GetString("RegisterAndRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Register the host and start the service now?.
        /// </summary>
        internal static string RegisterAndStart {
            get {
                return ResourceManager.GetString("RegisterAndStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP address: {0}. Message: {1}.
        /// </summary>
        internal static string RegistrationDetails {
            get {
                return ResourceManager.GetString("RegistrationDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host registration failed: {0}.
        /// </summary>
        internal static string RegistrationFailed {
            get {
                return ResourceManager.GetString("RegistrationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The registration request was sent to the server..
        /// </summary>
        internal static string RegistrationRequestSent {
            get {
                return ResourceManager.GetString("RegistrationRequestSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart the service now?.
        /// </summary>
        internal static string RestartService {
            get {
                return ResourceManager.GetString("RestartService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restarting.
        /// </summary>
        internal static string RestartingServiceStatus {
            get {
                return ResourceManager.GetString("RestartingServiceStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Running.
        /// </summary>
        internal static string RunningServiceStatus {
            get {
                return ResourceManager.GetString("RunningServiceStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The proxy server and port cannot be empty..
        /// </summary>
        internal static string ServerProxyCantBeEmpty {
            get {
                return ResourceManager.GetString("ServerProxyCantBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot connect to server {0}.
        /// </summary>
        internal static string ServerUnavailable {
            get {
                return ResourceManager.GetString("ServerUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The ALM server URL is not valid. Use http://&lt;server&gt;[:....
        /// </summary>
        internal static string ServerUrlNotValid {
            get {
                return ResourceManager.GetString("ServerUrlNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service status is not available.
        /// </summary>
        internal static string ServiceStatusIsNotAvailable {
            get {
                return ResourceManager.GetString("ServiceStatusIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Settings.
        /// </summary>
        internal static string SettingsMenuItem {
            get {
                return ResourceManager.GetString("SettingsMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start the service now?.
        /// </summary>
        internal static string StartService {
            get {
                return ResourceManager.GetString("StartService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start Service.
        /// </summary>
        internal static string StartServiceMenuItem {
            get {
                return ResourceManager.GetString("StartServiceMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting.
        /// </summary>
        internal static string StartingServiceStatus {
            get {
                return ResourceManager.GetString("StartingServiceStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop Service.
        /// </summary>
        internal static string StopServiceMenuItem {
            get {
                return ResourceManager.GetString("StopServiceMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopped.
        /// </summary>
        internal static string StoppedServiceStatus {
            get {
                return ResourceManager.GetString("StoppedServiceStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopping.
        /// </summary>
        internal static string StoppingServiceStatus {
            get {
                return ResourceManager.GetString("StoppingServiceStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user name is not valid: give it without a domain (no \)..
        /// </summary>
        internal static string UserNameNotValid {
            get {
                return ResourceManager.GetString("UserNameNotValid", resourceCulture);
            }
        }
    }
}
