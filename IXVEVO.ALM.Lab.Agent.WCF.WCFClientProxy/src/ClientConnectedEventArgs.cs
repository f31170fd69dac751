/*
 * Event data carrying why client communication began, with Connect as the only reason; the
 * constructor sets the reason once and it stays readonly.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFClientProxy
{
    public enum ClientCommunicationInitializationReasons
    {
        Connect
    }
    
    public class ClientConnectedEventArgs : EventArgs
    {
        public readonly ClientCommunicationInitializationReasons InitializationReason;

        public ClientConnectedEventArgs(ClientCommunicationInitializationReasons initializationReason)
        {
            InitializationReason = initializationReason;
        }
    }
}
