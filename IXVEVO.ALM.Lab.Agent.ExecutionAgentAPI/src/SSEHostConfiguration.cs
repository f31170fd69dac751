/*
 * Exposes the section's attributes as typed properties. Each getter and setter goes through the
 * ConfigurationSection indexer with the attribute's name, so the string in ConfigurationProperty
 * and the indexer string must stay identical. String properties have no declared default, while
 * the three flags default to false.
 */
using System.Configuration;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    /// <summary>
    /// The agent's "HostConfig" configuration section: the ALM server, this host's name, the
    /// service name and the user of the execution session.
    /// </summary>
    public class SSEHostConfiguration : ConfigurationSection
    {
        [ConfigurationProperty("AlmUri")]
        public string AlmUri
        {
            get { return (string)this["AlmUri"]; }
            // Setters change only the in-memory section; nothing reaches the file until the owning
            // Configuration is saved. A section read through ConfigurationManager.GetSection is
            // read-only, and setting it there throws.
            set { this["AlmUri"] = value; }
        }

        [ConfigurationProperty("AlmDomain")]
        public string AlmDomain
        {
            get { return (string)this["AlmDomain"]; }
            set { this["AlmDomain"] = value; }
        }

        [ConfigurationProperty("HostName")]
        public string HostName
        {
            get { return (string)this["HostName"]; }
            set { this["HostName"] = value; }
        }

        [ConfigurationProperty("ServiceName")]
        public string ServiceName
        {
            get { return (string)this["ServiceName"]; }
            set { this["ServiceName"] = value; }
        }

        [ConfigurationProperty("HostUserName")]
        public string HostUserName
        {
            get { return (string)this["HostUserName"]; }
            set { this["HostUserName"] = value; }
        }

        /// <summary>
        /// The password as the installer stores it (protected).
        /// </summary>
        [ConfigurationProperty("HostPassword")]
        public string HostPassword
        {
            // Returned exactly as stored in the file; this property applies no decryption or
            // transformation.
            get { return (string)this["HostPassword"]; }
            set { this["HostPassword"] = value; }
        }

        [ConfigurationProperty("HostDomain")]
        public string HostDomain
        {
            get { return (string)this["HostDomain"]; }
            set { this["HostDomain"] = value; }
        }

        /// <summary>
        /// An absent attribute reads as the declared default, false. The cast holds because the
        /// property's type makes the stored value a bool.
        /// </summary>
        [ConfigurationProperty("EnableAutoLogon", DefaultValue = false)]
        public bool EnableAutoLogon
        {
            get { return (bool)this["EnableAutoLogon"]; }
            set { this["EnableAutoLogon"] = value; }
        }

        [ConfigurationProperty("EnableMonitor", DefaultValue = false)]
        public bool EnableMonitor
        {
            get { return (bool)this["EnableMonitor"]; }
            set { this["EnableMonitor"] = value; }
        }

        [ConfigurationProperty("ConfigurableHostName", DefaultValue = false)]
        public bool ConfigurableHostName
        {
            get { return (bool)this["ConfigurableHostName"]; }
            set { this["ConfigurableHostName"] = value; }
        }
    }
}
