/*
 * Keeps host purposes keyed by their HostPurpose string, filled from a sequence or one at a time.
 * A later entry with the same name replaces the earlier one.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap
{
    /// <summary>
    /// Host purposes by name. The indexer throws KeyNotFoundException for a host purpose the map
    /// does not hold.
    /// </summary>
    public class HostPuroseToTestingToolGuidMap
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive string comparison.
        /// </summary>
        private readonly Dictionary<string, HostPuroseToTestingToolGuid> _map = new Dictionary<string, HostPuroseToTestingToolGuid>();

        public HostPuroseToTestingToolGuidMap()
        {
        }

        public HostPuroseToTestingToolGuidMap(IEnumerable<HostPuroseToTestingToolGuid> hostPurposes)
        {
            foreach (var hostPurpose in hostPurposes)
            {
                Add(hostPurpose);
            }
        }

        public void Add(HostPuroseToTestingToolGuid hostPurpose)
        {
            // Indexer assignment, so a duplicate name overwrites instead of throwing; a null
            // HostPurpose throws ArgumentNullException.
            _map[hostPurpose.HostPurpose] = hostPurpose;
        }

        public HostPuroseToTestingToolGuid this[string hostPurpose]
        {
            get { return _map[hostPurpose]; }
        }
    }
}
