/*
 * Carries the termination reason to DisconnectedEvent subscribers. The value is fixed when the
 * object is constructed.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy
{
    /// <summary>
    /// Contains information about the service connectivity.
    /// </summary>
    public class ServiceDisconnectedEventArgs : EventArgs
    {
        /// <summary>
        /// The base service's OnDisconnected skips raising the event for Shutdown. Its subscribers
        /// see only the other reasons.
        /// </summary>
        public readonly ServiceCommunicationTerminationReasons TerminationReason;

        public ServiceDisconnectedEventArgs(ServiceCommunicationTerminationReasons terminationReason)
        {
            TerminationReason = terminationReason;
        }
    }
}
