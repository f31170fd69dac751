/*
 * Routes section lookups, app settings access and saves to a configuration source chosen by the
 * section type T. Sources are found in a dictionary keyed by T's full name, which callers fill
 * through the ConfigurationProviders property. Each public method first resolves the source with
 * GetConfiguration<T>, then forwards the call to it, so a source must be registered before any
 * T-based call.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using IXVEVO.LT.Logger;



namespace IXVEVO.PC.Configuration
{
    public class ConfigurationProvider : IConfigurationProvider
    {
        #region Logger

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ConfigurationProvider));

        #endregion

        #region Data members

        /// <summary>
        /// key: IXVEVO.PC.Configuration.FooSectionHandler
        /// value: configuration holding FooSectionHandler
        /// </summary>
        private Dictionary<string, IConfiguration> _configurationProviders = new Dictionary<string, IConfiguration>();

        #endregion

        /// <summary>
        /// get *SectionHandler
        /// </summary>
        public T GetConfigurationSection<T>() where T : ConfigurationSection
        {
            // The section name defaults to T's short name, although the dictionary key uses the
            // full name: FooSectionHandler is registered under
            // "IXVEVO.PC.Configuration.FooSectionHandler" but read from the section
            // "FooSectionHandler".
            return GetConfigurationSection<T>(typeof(T).Name);
        }

        public T GetConfigurationSection<T>(string name) where T : ConfigurationSection
        {
            _logger.Entry("GetConfigurationSection: " + name);
            // GetConfiguration returns null when nothing is registered for T, so a source must be
            // registered before this call.
            T t = GetConfiguration<T>().GetSection<T>(name); 
            _logger.Exit("GetConfigurationSection"); 
            return t;
        }

        public AppSettingsWrapper GetConfigurationAppSettings<T>() where T : ConfigurationSection
        {
            return GetConfiguration<T>().AppSettings; 
        } 

        public void Save<T>() where T : ConfigurationSection
        {
            _logger.Entry("Save");
            GetConfiguration<T>().Save(); 
            _logger.Exit("Save");
        }

        /// <summary>
        /// The setter swaps the whole map, so registrations made earlier through the getter are
        /// dropped.
        /// </summary>
        public Dictionary<string,IConfiguration> ConfigurationProviders
        {
            get { return _configurationProviders; }
            set { _configurationProviders = value; }
        }

        public IConfiguration GetConfiguration<T>() where T : ConfigurationSection
        {
            _logger.Entry("GetConfiguration");
            // The key is the namespace-qualified type name, so two section types with the same
            // short name in different namespaces get separate entries.
            String key = typeof(T).FullName;
            IConfiguration config = null; 
            if (_configurationProviders.ContainsKey(key))
            {
                config = _configurationProviders[key];
            }
            _logger.Exit("GetConfiguration found=" + (config != null));
            return config; 
        }
    }
}
