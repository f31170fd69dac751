using System;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Metadata
{
    /// <summary>
    /// Indicates whether an entity can be created, deleted or modified.
    /// </summary>
    [Serializable]
    public class Permissions
    {
        /// <summary>
        /// Per-action flags keyed by action name, next to the three fixed flags.
        /// </summary>
        public IDictionary<string, bool> Actions { get; set; }

        public bool Create { get; set; }

        public bool Delete { get; set; }

        public bool Modify { get; set; }
    }
}
