using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// The execution-mode event could not be locked because another session holds it.
    /// </summary>
    [Serializable]
    public class FailedToObtainEventLockException : Exception
    {
        public FailedToObtainEventLockException()
            : base(AgentMessages.FailedToObtainEventLock)
        {
        }
    }
}
