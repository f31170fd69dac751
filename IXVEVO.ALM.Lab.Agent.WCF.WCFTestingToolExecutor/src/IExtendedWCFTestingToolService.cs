/*
 * Extends the WCF testing-tool contract and IBaseTestingTool with operations for stopping,
 * reserving, releasing, running and setting context, each taking a CallBackActionEnded argument.
 * None is marked one-way, so each call still waits for the service's reply.
 */
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Events;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using System.ServiceModel;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor
{
    /// <summary>
    /// Callbacks travel over IWCFAgentService, so a binding without duplex support cannot
    /// host this contract.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IWCFAgentService))]
    public interface IExtendedWCFTestingToolService : IWCFTestingToolService, IBaseTestingTool
    {        
        //testing tool
        [OperationContract]
        void AsyncStop(CallBackActionEnded callBack); 
       
        [OperationContract]
        Result AsyncReserveTestingTool(string key, CallBackActionEnded callBack);

        /// <summary>
        /// Reserve and release return a Result as well as taking the callback, unlike the void
        /// operations.
        /// </summary>
        [OperationContract]
        Result AsyncReleaseTestingTool(bool isLastTestInProcess, string key, CallBackActionEnded callBack);

        /// <summary>
        /// ITestTaskInformation is an interface type, so its concrete runtime type must be known to
        /// the WCF serializer.
        /// </summary>
        [OperationContract]
        void AsyncRun(ITestTaskInformation testingToolnfo, CallBackActionEnded callBack);

        [OperationContract]
        void AsyncSetContextInformation(ContextInfo contextInfo, CallBackActionEnded callBack);
    }
}
