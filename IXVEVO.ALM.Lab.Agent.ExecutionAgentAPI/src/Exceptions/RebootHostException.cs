using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// The host could not be rebooted, or a reboot could not be aborted.
    /// </summary>
    [Serializable]
    public class RebootHostException : Exception
    {
        public RebootHostException(string message)
            : base(message)
        {
        }
    }
}
