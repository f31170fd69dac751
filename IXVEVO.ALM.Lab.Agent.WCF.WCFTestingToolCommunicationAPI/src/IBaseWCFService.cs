using System.ServiceModel;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    [ServiceContract]
    public interface IBaseWCFService
    {
        /// <summary>
        /// Returns nothing; a call that completes without a fault is the only sign the service is
        /// alive.
        /// </summary>
        [OperationContract]
        void IsServiceAlive();

        /// <summary>
        /// Polling interval is a double whose unit this contract does not fix.
        /// </summary>
        [OperationContract]
        void BeginConnection(bool pollingEnabled, double pollingInterval);
        /// <summary>
        ///  Waits for some time if connect recevied prior to Disconnect
        /// </summary>
        [OperationContract]
        void EndConnection();

        /// <summary>
        /// Called by Task Execurer to add the adapter Service to Client Contacts
        /// </summary>
        [OperationContract]
        void Connected();

        /// <summary>
        /// Called by Task Execurer to remove the adapter Service from Client Contacts
        /// </summary>
        [OperationContract]
        void Disconnected();
    }
}
