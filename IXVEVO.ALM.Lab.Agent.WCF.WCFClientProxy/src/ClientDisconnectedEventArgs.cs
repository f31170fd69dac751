/*
 * Event data carrying why client communication ended, whether an explicit Disconnect or a polling,
 * idle-timeout, request or request-callback failure; the constructor fixes the reason as a
 * readonly field.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFClientProxy
{
    public enum ClientCommunicationTerminationReasons
    {
        Disconnect,
        PollingFailure,
        IdleTimeout,
        RequestFailure,
        RequestCallbackFailure
    }
    
    public class ClientDisconnectedEventArgs : EventArgs
    {
        public readonly ClientCommunicationTerminationReasons TerminationReason;

        public ClientDisconnectedEventArgs(ClientCommunicationTerminationReasons terminationReason)
        {
            TerminationReason = terminationReason;
        }
    }
}
