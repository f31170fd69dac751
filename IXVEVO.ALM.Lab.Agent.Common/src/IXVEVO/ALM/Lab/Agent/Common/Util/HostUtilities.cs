#region Using Directives

using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Net.Configuration;


using IXVEVO.ALM.Lab.Agent.Common.ProxyConfiguration;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
#endregion

/*
 * This file contains the agent's common data context concerning agent & service operations:
 *
 * 
 * */
namespace IXVEVO.ALM.Lab.Agent.Common.Util
{
    /// <summary>
    /// 
    /// This file contains the agent's common data context concerning agent & service operations:
    /// config file location, host and proxy configuration & etc
    /// 
    /// </summary>
    public static class HostUtilities
    {

        /// <summary>
        /// Must be set before FileMap is first read. After that the mapped path is cached and later
        /// changes are ignored.
        /// </summary>
        private static string _localPathLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public static string LocalPathLocation
        {
            get { return _localPathLocation; }
            set { _localPathLocation = value; }
        }

        #region Configuration File

        /// <summary>
        /// Opened once on first access and reused. Sections read from it are the same objects for
        /// every caller.
        /// </summary>
        private static Configuration _configuration = null;
        private static ExeConfigurationFileMap _fileMap = null;
        private static ExeConfigurationFileMap FileMap
        {
            get
            {
                if (_fileMap == null)
                {
                    ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                    fileMap.ExeConfigFilename = Path.Combine(LocalPathLocation, "IXVEVO.ALM.Lab.Agent.RemoteService.exe.config");
                    _fileMap = fileMap;
                }
                return _fileMap;
            }
        }

        public static Configuration AgentConfiguration
        {
            get
            {
                if (_configuration == null)
                {

                    // A missing file does not throw here. Sections then come back null from
                    // GetSection.
                    _configuration = ConfigurationManager.OpenMappedExeConfiguration(FileMap, ConfigurationUserLevel.None);

                }

                return _configuration;
            }
        }
        #endregion

        #region Profile configuration


        private static string _hostName = string.Empty;
        private static string _serviceName = null;

        /// <summary>
        /// Retrieves the host configuration section, if it hasn't been previously loaded, it will be retrieved from the configuration file
        /// </summary>
        public static SSEHostConfiguration HostConfiguration
        {
            get
            {
                // A null result from a missing section is not cached, so the lookup repeats on
                // every access.
                if (_hostConfiguration == null)
                {


                    // The cast throws InvalidCastException if HostConfig is declared with a
                    // different section type.
                    _hostConfiguration = (SSEHostConfiguration)AgentConfiguration.GetSection("HostConfig");

                }

                return _hostConfiguration;
            }
        }



        public static CradentialsProxySettingsConfiguration ProxyConfiguration
        {
            get
            {
                if (_proxyConfiguration == null)
                {

                    // Same caching as HostConfiguration. A missing CradentialsProxySettings
                    // section leaves this null, and ProxyUtils then fails on Enabled.
                    _proxyConfiguration = (CradentialsProxySettingsConfiguration)AgentConfiguration.GetSection("CradentialsProxySettings");

                }

                return _proxyConfiguration;
            }
        }

        public static DefaultProxySection DefaultProxyConfiguration
        {
            get
            {
                if (_defaultProxySection == null)
                {
                    _defaultProxySection = (DefaultProxySection)AgentConfiguration.GetSection("system.net/defaultProxy");
                }
                return _defaultProxySection;
            }
        }
        /// <summary>
        /// Retriews the name of the host, if it is hasn't been previously created, it will be retrived from the configuration file
        /// </summary>
        public static string HostName
        {
            get
            {
                // Null and empty both count as not loaded, so an empty configured name falls
                // through to the machine name.
                if (string.IsNullOrEmpty(_hostName))
                {
                    _hostName = HostConfiguration.HostName;

                    if (string.IsNullOrEmpty(_hostName))
                    {
                        // For example, machine "BUILD01" gives "build01". ToLower uses the current
                        // culture.
                        _hostName = Environment.MachineName.ToLower();
                    }
                }
                return _hostName;

            }
        }

        /// <summary>
        /// Retriews the name of the service, if it is hasn't been previously created, it will be retrived from the configuration file
        /// </summary>
        public static string ServiceName
        {
            get
            {
                // There is no fallback here. An empty configured name returns empty and is re-read
                // from HostConfig on each access.
                if (string.IsNullOrEmpty(_serviceName))
                {
                    _serviceName = HostConfiguration.ServiceName;
                }

                return _serviceName;

            }



        }

        /// <summary>
        /// These fields are initialized to null and filled lazily by the properties above.
        /// </summary>
        static SSEHostConfiguration _hostConfiguration = null;
        private static CradentialsProxySettingsConfiguration _proxyConfiguration = null;
        private static DefaultProxySection _defaultProxySection = null;

        public static string GenerateServiceName(string installerUserName)
        {
            // For example, "svcuser" gives "ALM Lab Service svcuser". Null or empty gives the bare
            // "ALM Lab Service".
            if (!string.IsNullOrEmpty(installerUserName))
            {
                return String.Format("{0} {1}", "ALM Lab Service", installerUserName);
            }
            else
            {
                return "ALM Lab Service";
            }
        }




        #endregion


     
    }




}
