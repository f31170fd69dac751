using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Enum
{
    /// <summary>
    /// Represents the possible fault causes  that can happen on a command executor.
    /// </summary>
    public enum CommandExecutorFaultCauses
    {
        /// <summary>
        /// There was a fault in the testing tool which makes it unusable.
        /// </summary>
        ServiceLogicFaulted,
        /// <summary>
        /// The service is not available on execution tool. it is waiting to connect or to init.
        /// </summary>
        ServicaUnavailable,
        /// <summary>
        /// There was a fault in the communication.
        /// </summary>
        CommunicationFaulted,
        /// <summary>
        /// The method is not implemented on command executor.
        /// </summary>
        MethodNotImplemented,
    }
}
