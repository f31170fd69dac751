using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// The ALM client is executing on this machine, so the agent cannot take the execution mode.
    /// </summary>
    [Serializable]
    public class ClientExecutionIsRunningException : Exception
    {
        public ClientExecutionIsRunningException()
            : base(AgentMessages.CSEAlreadyRunning)
        {
        }
    }
}
