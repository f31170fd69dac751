#region Using Directives

using System.Configuration;
using System.IO;

#endregion

/*
 * 
 * This class represents the CradentialsProxySettings section from the config file
 * 
 */

namespace IXVEVO.ALM.Lab.Agent.Common.ProxyConfiguration
{
    /// <summary>
    /// 
    /// This class represents the CradentialsProxySettings section from the config file
    /// 
    /// Should not (!!!) be renamed or moved to other namespace
    /// When it's being moved to another namespace, it might cause File not found exception,
    /// since it tries to find the section from the same assembly
    /// 
    /// </summary>
    public class CradentialsProxySettingsConfiguration : ConfigurationSection
    {

        /// <summary>
        /// Defaults to false, so a missing attribute keeps the process default credentials.
        /// </summary>
        [ConfigurationProperty("enabled", DefaultValue = false)]
        public bool Enabled
        {
            get { return (bool)this["enabled"]; }
            set { this["enabled"] = value; }
        }



        [ConfigurationProperty("ProxyUserName")]
        public string ProxyUserName
        {
            get { return (string)this["ProxyUserName"]; }
            set { this["ProxyUserName"] = value; }
        }


        /// <summary>
        /// Holds the protected form, which ProxyUtils unprotects before use. Plain text here will
        /// not pass through unchanged.
        /// </summary>
        [ConfigurationProperty("ProxyPassword")]
        public string ProxyPassword
        {
            get { return (string)this["ProxyPassword"]; }
            set { this["ProxyPassword"] = value; }
        }

    }
}
