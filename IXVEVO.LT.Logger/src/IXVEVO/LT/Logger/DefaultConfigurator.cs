using System;
using System.IO;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Microsoft.Win32;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using log4net.Core;

namespace IXVEVO.LT.Logger
{
    /// <summary>
    /// This is the default configurator used by IXVEVO.LT.Logger Core.  This class contains
    /// the logic necessary to configure the specified logger from the logger configuration file. 
    /// DefaultFallback.log is the default fallback/safe revert location should anything go wrong
    /// with the configuration of the Default logger specified.
    /// 
    /// The configurator also handle additional information that can be logged via the AdditionalLoggerInfo interface.
    /// </summary>
    public class DefaultConfigurator : ILTLoggerConfigurator
    {
        /// <summary>
        /// One flag shared by every instance, so only the first configuration failure reaches the
        /// event log for the whole process.
        /// </summary>
        private static bool _configErrorLogged = false;
        /// <summary>
        /// Kept apart from _configErrorLogged so that a bad informationQueue element is still
        /// reported after some other error was logged.
        /// </summary>
        private static bool _configInformationQueueLogged = false;
        /// <summary>
        /// Static so that only one watcher exists per process, however many configurators call
        /// ConfigureLogger.
        /// </summary>
        private static FileSystemWatcher _configurationChangeWatcher = null;
        private static object _lock = new object();
        private const int DOT_NET_FRAMEWORK_4_MAJOR_VERSION = 4;

        // Our logger
        private Hierarchy _loggerHierarchy;

        // IXVEVO.LT.Logger registry roots and general constants
        internal const string DEFAULT_FALLBACK_LOG_FILE = "DefaultFallback.log";
        /// <summary>
        /// LT_REG_ROOT_64_BIT is the Wow6432Node view of this key and is read only when this key
        /// yields no value.
        /// </summary>
        internal const string LT_REG_ROOT = @"SOFTWARE\Dorvevia Interactive\LoadRunner\CurrentVersion";
        internal const string LT_REG_ROOT_64_BIT = @"SOFTWARE\Wow6432Node\Dorvevia Interactive\LoadRunner\CurrentVersion";
        internal const string LT_ROOT_PATH_KEY = @"LoadRunner";
        internal const string ADDITIONAL_LOGGING_FILE = "AdditionalLogging.xml";
        /// <summary>
        /// %x and %X print the NDC and MDC; an empty context prints as empty brackets.
        /// </summary>
        internal const string DEFAULT_FALLBACK_PATTERN = "%d [%t]%-5p %c [%x] [%X] - %m%n";

        #region IConfigurator Members
        /// <summary>
        /// This method allows reconfiguration of the additional information source.
        /// </summary>
        /// <param name="contextProvider">Contains information provider instances</param>
        /// <param name="informationQueue">Contains the queued log event if any</param>
        public void ReconfigureAdditionalLoggerInfo(ref List<IContextProvider> contextProvider, ref LimitedQueue<LoggingEvent> informationQueue)
        {
            // The outer try also catches failures in GetConfigLocation, such as registry access
            // errors.
            try
            {
                // Configure Logger from the configuration file
                string resourcePath = GetConfigLocation() + Properties.Settings.Default.ConfigurationFileName;

                try
                {
                    // When the file is missing, both ref arguments keep the values the caller
                    // passed in.
                    if (File.Exists(resourcePath))
                    {
                        contextProvider = CreateApplicationContextProvider(resourcePath);
                        informationQueue = CreateInformationQueue(resourcePath);
                    }
                }
                catch (Exception ex)
                {
                    LoggerUtils.WriteErrorToEventLog("Failed reconfiguring additional info", ex, ref _configErrorLogged);
                }
            }
            catch (Exception ex)
            {
                LoggerUtils.WriteErrorToEventLog("Failed reconfiguring additional info", ex, ref _configErrorLogged);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// This method contains the logic to configure the logger should the configuration in the configuration file
        /// fail and as well as the logic to configure the logger should the configuration be removed.  
        /// </summary>
        private void BasicFallbackConfiguration()
        {
            try
            {
                // Instantiate a new FileAppender.
                FileAppender appender = new FileAppender();

                //This is the absolute default setting. Always logs to the DefaultFallback.log in the IXVEVO.LT.Logger dll path
                appender.AppendToFile = true;
                // A relative name, so log4net resolves it against the application base directory.
                appender.File = DEFAULT_FALLBACK_LOG_FILE;
                // Entries below WARN are dropped by this appender, even if the hierarchy passes
                // them through.
                appender.Threshold = log4net.Core.Level.Warn;
                appender.ImmediateFlush = true;
                appender.Layout = new PatternLayout(DEFAULT_FALLBACK_PATTERN);

                // Currently set the filter to level WARN and above. 
                // You can change this to alter the levels that are
                // captured by this appender.

                // Activate the options on the appender.
                appender.ActivateOptions();

                // Set a simple stand alone custom configuration.
                BasicConfigurator.Configure(_loggerHierarchy, appender);

                // Repeated here because log4net reads global properties when it formats each
                // event.
                SetGlobalContext();
            }
            catch (Exception ex)
            {
                // Only the first error is written to the event log, since _configErrorLogged is
                // shared with other failures.
                LoggerUtils.WriteErrorToEventLog("Failed BasicFallbackConfiguration", ex, ref _configErrorLogged);
                
                //Last resort configuration, this is how it looks out the box with no configuration
                BasicConfigurator.Configure(_loggerHierarchy);
                // Any exception from this call reaches ConfigureLogger's outer catch and becomes a
                // LoggerConfigurationException.
                SetGlobalContext();
            }
        }

        /// <summary>
        /// This method configures the internal logger provided log4net from the file on disk
        /// and watches it for changes.
        /// </summary>
        /// <param name="resourcePath">Path of the configuration file</param>
        /// <param name="contextProvider"></param>
        /// <param name="informationQueue"></param>
        private void ConfigureFromFile(string resourcePath, out List<IContextProvider> contextProvider, out LimitedQueue<LoggingEvent> informationQueue)
        {
            // The same file is parsed again by XmlConfigurator below; this pass reads only this
            // library's own elements.
            if (File.Exists(resourcePath))
            {
                // Create context provider(s) from the given resource path.
                contextProvider = CreateApplicationContextProvider(resourcePath);
                informationQueue = CreateInformationQueue(resourcePath);
            }
            else
            {
                contextProvider = null;
                informationQueue = null;
            }

            // Load up the LoggerHierarchy with the provided file
            FileInfo config = new FileInfo(resourcePath);
            // Runs even when the file is missing; log4net then keeps watching the path and applies
            // the file once it appears.
            XmlConfigurator.ConfigureAndWatch(_loggerHierarchy, config);

            SetGlobalContext();
        }

        /// <summary>
        /// This method instantiate provided application based context providers.
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <returns></returns>
        private List<IContextProvider> CreateApplicationContextProvider(string resourcePath)
        {
            // All errors return null, so one bad provider entry drops every provider.
            try
            {
                // Context providers are only supported on .NET 4.0 and above.
                if (Environment.Version.Major < DOT_NET_FRAMEWORK_4_MAJOR_VERSION)
                    return null;

                // If ReadToEnd throws, Close is never reached.
                StreamReader streamReader = new StreamReader(resourcePath);
                string input = streamReader.ReadToEnd();
                streamReader.Close();

                XmlDocument xmlDocument = new XmlDocument();
                // A null resolver stops external entities and DTDs from being fetched while
                // parsing.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(input);

                // The path starts at the root, so the document element must be named
                // IXVEVO.LT.Logger.
                XmlNodeList contextProviders = xmlDocument.SelectNodes("IXVEVO.LT.Logger/contextProvider");
                if (contextProviders == null || contextProviders.Count == 0)
                    return null;

                List<IContextProvider> providers = new List<IContextProvider>();
                foreach (XmlNode contextProvider in contextProviders)
                {
                    // A missing "type" attribute throws here and is handled by the outer catch.
                    string typeName = contextProvider.Attributes["type"].Value;
                    // Type.GetType without an assembly name searches only this assembly and
                    // mscorlib.
                    Type type = Type.GetType(typeName);
                    if (type == null)
                    {
                        LoggerUtils.WriteErrorToEventLog("IXVEVO.LT.Logger configuration failed creating context provider of the type: " + typeName, null, ref _configErrorLogged);
                        continue;
                    }

                    ObjectCreateMethod method = new ObjectCreateMethod(type);
                    // The "as" cast adds null to the list when the type does not implement
                    // IContextProvider.
                    providers.Add(method.CreateInstance() as IContextProvider);
                }

                return providers;

            }
            catch (Exception ex)
            {
                LoggerUtils.WriteErrorToEventLog("Failed instantiating context provider: ", ex, ref _configErrorLogged);
                return null;
            }
        }

        /// <summary>
        /// This method instantiates information queue.
        /// </summary>
        /// <param name="resourcePath"></param>
        /// <returns></returns>
        private LimitedQueue<LoggingEvent> CreateInformationQueue(string resourcePath)
        {
            try
            {
                StreamReader streamReader = new StreamReader(resourcePath);
                string input = streamReader.ReadToEnd();
                streamReader.Close();

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(input);

                // Only the first informationQueue element is used; the loop returns on its first
                // pass.
                XmlNodeList informationQueues = xmlDocument.SelectNodes("IXVEVO.LT.Logger/informationQueue");
                if (informationQueues == null || informationQueues.Count == 0)
                    return null;

                bool enabled = false;
                int capacity = 0;

                foreach (XmlNode informationQueue in informationQueues)
                {
                    //get attributes
                    //test each attribute for boolean and int
                    if (!Boolean.TryParse(informationQueue.Attributes["enabled"].Value, out enabled))
                    {
                        // A missing attribute throws NullReferenceException before this line; only
                        // text that is not a boolean gets here.
                        LoggerUtils.WriteErrorToEventLog("Information queue of LTLogger could not be configured since the ENABLED property is either missing or misspelled", null, ref _configInformationQueueLogged);
                        return null;
                    }

                    // if false, goodbye
                    if (!enabled)
                        return null;

                    // if at this point then if capacity should be missing or improperly specified exit

                    if (!Int32.TryParse(informationQueue.Attributes["capacity"].Value, out capacity))
                    {
                        // Capacity is read only when enabled is true, so a disabled queue may
                        // leave it out.
                        LoggerUtils.WriteErrorToEventLog("Information queue of LTLogger could not be configured since the CAPACITY property is either missing or misspelled", null, ref _configInformationQueueLogged);
                        return null;
                    }

                    //if invalid capacity exit
                    if (capacity <= 0)
                        return null;

                    // For example, capacity="50" keeps only the latest 50 events.
                    return new LimitedQueue<LoggingEvent>(capacity);

                }

                return null;

            }
            catch (Exception ex)
            {
                // Uses the general flag, not _configInformationQueueLogged, so this error is
                // suppressed once any other error was logged.
                LoggerUtils.WriteErrorToEventLog("Failed instantiating information queue", ex, ref _configErrorLogged);
                return null;
            }
        }
        #endregion

        #region Registry Methods

        /// <summary>
        /// This method retrieves the location where the logger configuration file is found
        /// on the file system.
        /// </summary>
        /// <returns></returns>
        private static string GetConfigLocation()
        {
            // The trailing backslash matters: callers append the file name by concatenation, not
            // by Path.Combine.
            const string configurationDirectory = @"dat\";
            return Path.Combine(GetPCRootLocation(), configurationDirectory);
        }

        /// <summary>
        /// This method retrieves the default fallback log file location.
        /// </summary>
        /// <returns></returns>
        private static string GetDefaultLogLocation()
        {
            const string logsDirectory = @"orchidtmp\LTLogger";
            return Path.Combine(GetPCRootLocation(), logsDirectory);
        }

        /// <summary>
        /// This method retrieves the PC Root location from the installed LoadRunner application directory
        /// should the registry exist.
        /// </summary>
        /// <returns></returns>
        private static string GetPCRootLocation()
        {
            string locationPath;
            // The native key is tried first; the Wow6432Node key is tried only if it has no value.
            if (!GetKeyValueIfExists(Registry.LocalMachine.OpenSubKey(LT_REG_ROOT), LT_ROOT_PATH_KEY, out locationPath)
                &&
            !GetKeyValueIfExists(Registry.LocalMachine.OpenSubKey(LT_REG_ROOT_64_BIT), LT_ROOT_PATH_KEY, out locationPath))
            {
                // This seems to work well when running as a unit test, and will 
                // make the unit tests consistent for dev stations where LT
                // might or might not be installed.
                locationPath = AppDomain.CurrentDomain.BaseDirectory;
            }
            // The registry value is used as stored, so it must end in a separator for Path.Combine
            // to place "dat\" inside it.
            return locationPath;
        }

        /// <summary>
        /// This method retrieves a registry key value should it exist.
        /// </summary>
        /// <param name="regkey">Root registry path</param>
        /// <param name="valueName">Value name to retrieve</param>
        /// <param name="value">Value stored in the registry</param>
        /// <returns></returns>
        private static bool GetKeyValueIfExists(RegistryKey regkey, string valueName, out string value)
        {
            value = null;
            if (regkey != null)
            {
                object val = regkey.GetValue(valueName);
                if (val != null)
                {
                    // A value that is not a string gives null but still returns true, so the
                    // fallback is skipped.
                    value = val as string;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the global context based on logger configuration file.
        /// </summary>
        private static void SetGlobalContext()
        {
            log4net.GlobalContext.Properties["procname"] = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            log4net.GlobalContext.Properties["procid"] = System.Diagnostics.Process.GetCurrentProcess().Id;
            log4net.GlobalContext.Properties["username"] = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
            // Makes the install's log folder available as %property{orchidtmp} in appender file
            // paths.
            log4net.GlobalContext.Properties["orchidtmp"] = GetDefaultLogLocation();
        }
        #endregion
        public DefaultConfigurator()
        {
        }
        #region IConfigurator Members

        /// <summary>
        /// This method is responsible for configuring logger instance (Hierarchy).
        /// </summary>
        /// <param name="logger">Logger that to be configured.</param>
        public void ConfigureLogger(Hierarchy logger, out List<IContextProvider> contextProvider, out LimitedQueue<LoggingEvent> informationQueue)
        {
            // Serializes setup across threads, since the watcher and the error flags are static.
            lock (_lock)
            {
                if (null == logger)
                    throw new LoggerConfigurationException("DefaultConfigurator.ConfigureLogger provided logger can not be null");

                try
                {
                    // Configure Logger from the configuration file
                    string resourcePath = GetConfigLocation() + Properties.Settings.Default.ConfigurationFileName;

                    // Must be set before ConfigureFromFile or BasicFallbackConfiguration, which
                    // both use this field.
                    _loggerHierarchy = logger;

                    // Set before loading the file so that appenders opened while configuring
                    // already see these properties.
                    SetGlobalContext();

                    try
                    {
                        ConfigureFromFile(resourcePath, out contextProvider, out informationQueue);
                    }
                    catch (Exception ex)
                    {
                        LoggerUtils.WriteErrorToEventLog("Failed ConfigureLogger", ex, ref _configErrorLogged);

                        // Cleared so that providers created before the failure are not handed back
                        // alongside the fallback setup.
                        contextProvider = null;
                        informationQueue = null;

                        BasicFallbackConfiguration();
                    }

                    // If we have just now configured the logger make
                    // sure if the configuration file changes we update
                    // our logger with the latest values.
                    if (_configurationChangeWatcher == null && Directory.Exists(GetConfigLocation()))
                    {
                        // The handler is bound to this instance, so only the first configurator
                        // raises OnReconfigurationOccured.
                        _configurationChangeWatcher = new FileSystemWatcher(GetConfigLocation(),
                                                                            Properties.Settings.Default.
                                                                                ConfigurationFileName);
                        // Changed can fire several times for one save, so subscribers may
                        // reconfigure more than once.
                        _configurationChangeWatcher.Changed += new FileSystemEventHandler(ConfigurationChangeWatcherChanged);
                        _configurationChangeWatcher.EnableRaisingEvents = true;
                    }
                }
                catch (Exception ex)
                {
                    LoggerUtils.WriteErrorToEventLog("Failed ConfigureLogger", ex, ref _configErrorLogged);
                    // A failure of the fallback path ends here as well and is rethrown to the
                    // caller.
                    throw new LoggerConfigurationException("DefaultConfigurator encountered an exception during logger configuration", ex);
                }
            }
            
        }

        /// <summary>
        /// Raised when the logger configuration file changes.
        /// </summary>
        public event ReconfigurationOccured OnReconfigurationOccured;
        
        /// <summary>
        /// This event handler handle changes to logger configuration file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConfigurationChangeWatcherChanged(object sender, FileSystemEventArgs e)
        {
            // Runs on a thread-pool thread from the watcher.
            if (OnReconfigurationOccured != null)
                OnReconfigurationOccured(this);
        }
        #endregion
    }
}
