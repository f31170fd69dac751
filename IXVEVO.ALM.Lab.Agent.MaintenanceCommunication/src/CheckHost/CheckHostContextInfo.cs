/*
 * Carries the GUID of a remote agent alongside the activator name that the ContextInfo base
 * receives, and is marked serializable so it can be passed as context data.
 */
using IXVEVO.ALM.Lab.Agent.Common;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using System;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.CheckHost
{    
    [Serializable]
    public class CheckHostContextInfo : ContextInfo
    {
        public Guid RemoteAgentguid { get; set; }

        public CheckHostContextInfo(string activatorName, Guid remoteAgentGuid) : base(activatorName)
        {
            this.RemoteAgentguid = remoteAgentGuid;
        }
    }
}
