/*
 * Implements IShutdownHelper with trace output only: no privilege is requested, no shutdown starts
 * or stops, and both shutdown calls report success.
 */
using System.Diagnostics;
using System.Security.Permissions;

using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.HostRebootExecuter
{
    class MockShutDownHelper : IShutdownHelper
    {

        public void GetPrivilegeForShutdown()
        {
            Trace.TraceInformation("********************* GetPrivilegeForShutdown *********************");
        }

        public bool InitiateSystemShutdown()
        {
            Trace.TraceInformation("********************* Rebooting *********************");
            return true;
        }

        public bool AbortSystemShutdown()
        {
            Trace.TraceInformation("********************* Abort Rebooting *********************");
            return true;
        }

        /// <summary>
        /// Returns 0 every time. Because both calls return true, the reboot executor's error paths
        /// never read it from this helper.
        /// </summary>
        public uint GetLastErrors()
        {
            return 0;
        }
    }
}
