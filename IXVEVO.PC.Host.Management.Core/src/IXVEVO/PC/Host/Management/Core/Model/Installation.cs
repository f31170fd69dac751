/*
 * Serializable record of one installed program, with the fields an uninstall registry entry
 * describes.
 */
using System;

namespace IXVEVO.PC.Host.Management.Core.Model
{
    /// <summary>
    /// An installed program as the uninstall registry key describes it.
    /// </summary>
    [Serializable]
    public class Installation
    {
        public string DisplayName { get; set; }
        public string InstallationPath { get; set; }
        public string Version { get; set; }
        public string Publisher { get; set; }
        public string Comments { get; set; }
        public string ParentDisplayName { get; set; }
        public string ParentKeyName { get; set; }
        /// <summary>
        /// Kept as text; nothing here parses it into a date.
        /// </summary>
        public string InstallDate { get; set; }
        public bool IsSystemComponent { get; set; }
    }
}
