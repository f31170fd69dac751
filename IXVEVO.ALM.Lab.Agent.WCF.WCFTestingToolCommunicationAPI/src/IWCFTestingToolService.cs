/*
 * Service contract the agent calls on the testing tool to set context, run a test task, stop it
 * and check the host against an ALM server; reserve and release come from IBaseTestingTool.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using System.ServiceModel;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    /// <summary>
    /// Serviec conatrct of the Testing Tool and the agent
    /// </summary>
    [ServiceContract]
    public interface IWCFTestingToolService : IBaseTestingTool
    {
        [OperationContract]
        void Run(ITestTaskInformation testingToolnfo);

        [OperationContract]
        void SetContextInformation(ContextInfo contextInfo);

        [OperationContract]
        void Stop();

        [OperationContract]
        Result CheckHost(string almServerUrl, string serverVersion);
    }
}
