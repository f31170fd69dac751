/*
 * Carries the initialization reason to ConnectedEvent subscribers. The constructor sets it once,
 * and it is read-only afterwards.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy
{

    /// <summary>
    /// Contains information about the service connectivity.
    /// </summary>
    public class ServiceConnectedEventArgs : EventArgs
    {
        /// <summary>
        /// This is a public readonly field, not a property. Only RemoteConnect can reach it today.
        /// </summary>
        public readonly ServiceCommunicationInitializationReasons InitializationReason;

        public ServiceConnectedEventArgs(ServiceCommunicationInitializationReasons initializationReason)
        {
            InitializationReason = initializationReason;
        }
    }
}
