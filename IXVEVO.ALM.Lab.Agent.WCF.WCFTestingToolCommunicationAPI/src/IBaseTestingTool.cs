using System.ServiceModel;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    /// <summary>
    /// Serviec conatrct of the Testing Tool and the agent
    /// </summary>
    [ServiceContract()]
    public interface IBaseTestingTool
    {
        /// <summary>
        /// The same key given at reservation is expected on release.
        /// </summary>
        [OperationContract]
        Result ReleaseTestingTool(bool isLastTestInProcess, string key);

        /// <summary>
        /// Callers get success or failure back in the Result rather than an exception.
        /// </summary>
        [OperationContract]
        Result ReserveTestingTool(string key);
    }
}
