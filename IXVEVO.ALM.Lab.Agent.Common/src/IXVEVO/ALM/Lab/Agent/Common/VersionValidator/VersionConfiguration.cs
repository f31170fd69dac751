#region Using Directives

using System.Configuration;

#endregion

/*
 * This class represents the VersionConfig section in config file
 * 
 */

namespace IXVEVO.ALM.Lab.Agent.Common.VersionValidator
{
    /// <summary>
    /// This class represents the VersionConfig section in config file
    /// It  hold the version of which ALM server this agent can work with. WIH OUT ANY UPGRADE!!!
    /// i.e. Agent version 880 should get ALM server version 765 if it has 765 value in funcionalHostVsServerVersion for Agent 880 
    /// </summary>
    internal class VersionConfiguration : ConfigurationSection
    {
        /// <summary>
        /// The attribute name is case-sensitive and must match the VersionConfig element in the
        /// config file exactly.
        /// </summary>
        [ConfigurationProperty("functionalHostVsServerVersion")]
        public string FunctionalHostVsServerVersion
        {
            get { return (string)this["functionalHostVsServerVersion"]; }
        }
    }



}
