/*
 * Opens one configuration file as a System.Configuration Configuration and serves typed sections,
 * app settings and saves from it. Initialize resolves the file path, opens the file and rebuilds
 * the AppSettings wrapper. The path constructor and the ConfigFileName setter both run Initialize,
 * and the section getters run it again when a read throws ConfigurationErrorsException. All
 * members other than the constructors need a file to be loaded first.
 */
using System;
using System.Configuration;
using System.IO;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;


namespace IXVEVO.PC.Configuration
{
    public class FileConfiguration : IConfiguration
    {
        #region Logger

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(FileConfiguration));

        #endregion

        #region Data members

        private System.Configuration.Configuration _configuration;
        private string _configFileName;
        private AppSettingsWrapper _appSettings; 
        #endregion

        #region Constructors
        /// <summary>
        /// Loads the file at once, so the path must be resolvable here.
        /// </summary>
        public FileConfiguration(string configSource)
        {
            _configFileName = configSource;
            Initialize(); 
        }
        /// <summary>
        /// No file is opened until ConfigFileName is set.
        /// </summary>
        public FileConfiguration()
        { }
        #endregion

        #region Initialize
        private void Initialize()
        {
            _logger.Entry("Initialize");
            string configFile = _configFileName;
            // If the name does not exist as given, it is prefixed with the data directory path.
            // The two strings are joined directly, so that path has to end with its own separator.
            if (!File.Exists(_configFileName))
            {
                configFile = LocalInstallation.GetDatDirectoryPath() + _configFileName;
            }

            _logger.Debug(String.Format("Using file: {0}", configFile));
            ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap
                                                        {
                                                            ExeConfigFilename = configFile,
                                                        };
            // ConfigurationUserLevel.None opens just the mapped file, with no per-user roaming or
            // local files.
            _configuration = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            // The wrapper is rebuilt on each load so that it points at the new configuration's
            // collection; wrappers handed out earlier still refer to the old collection.
            _appSettings = new AppSettingsWrapper(_configuration.AppSettings.Settings); 
            _logger.Exit("Initialize");
        }
        #endregion

        #region Public methods and properties
        public T GetSection<T>() where T : ConfigurationSection
        {
            return GetSection<T>(typeof(T).Name);
        }

        public T GetSection<T>(String name) where T : ConfigurationSection
        {
            _logger.Entry("GetSection");
            T section;

            // On a ConfigurationErrorsException the file is reopened and the read is retried once;
            // a second failure reaches the caller.
            try
            {
                // The as cast gives null both when no section has that name and when the section
                // is of another type.
                section = _configuration.GetSection(name) as T;
            }
            catch (ConfigurationErrorsException ex)
            {
                _logger.Warn("Attempting reload of configuration", ex);
                Initialize();
                section = _configuration.GetSection(name) as T;
            }
            _logger.Exit("GetSection");
            return section; 
        }

        public ConfigurationSection GetConfigurationSection(String name)
        {
            _logger.Entry("GetConfigurationSection");
            ConfigurationSection section;

            try
            {
                // The first try reads only the top-level Sections collection, while the retry uses
                // GetSection, which also accepts paths into section groups.
                section = _configuration.Sections[name];
            }
            catch (ConfigurationErrorsException ex)
            {
                _logger.Warn("Attempting reload of configuration", ex);
                Initialize();
                section = _configuration.GetSection(name);
            }
            _logger.Exit("GetConfigurationSection");
            return section;
        }

        public AppSettingsWrapper AppSettings
        {
            get
            {
                return _appSettings;
            }
        }

        public void Save()
        {
            _logger.Entry("Save");
            // Writes changed sections and app settings edits back to the mapped file.
            _configuration.Save();
            _logger.Exit("Save");
        }

        public string ConfigFileName
        {
            get { return _configFileName; }
            set
            {
                // Setting the same name does not reopen the file; any other name reloads the file
                // right away, replacing the Configuration and the AppSettings wrapper.
                if (_configFileName == value)
                {
                    return;
                }
                _configFileName = value;
                Initialize();
            }
        }
        #endregion
    }
}
