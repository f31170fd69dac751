using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Enum
{
    /// <summary>
    /// Represents the possible fault causes  that can happen on a command receiver.
    /// </summary>
    public enum CommandReceiverFaultCauses
    {

        /// <summary>
        /// A specific service could not be invoked.
        /// </summary>
        ServiceInvocationFaulted,

        /// <summary>
        /// A communication was faulted.
        /// </summary>
        CommunicationFaulted,
    }
}
