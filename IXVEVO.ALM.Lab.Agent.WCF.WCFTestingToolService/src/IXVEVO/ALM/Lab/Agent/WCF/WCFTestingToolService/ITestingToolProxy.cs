/*
 * Declares the two asynchronous operations that pass on test progress and run results, each taking
 * a completion callback the caller may leave null.
 */
namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolService
{
    using ExecutionAgentAPI.Events;
    using WCFTestingToolCommunicationAPI;
    using ApplicationInfrastructure.Events;

    public interface ITestingToolProxy : IWCFAgentService
    {
        void AsyncTestProgress(ProgressEventArgs args, CallBackActionEnded callBack);
        void AsyncRunEnded(RunResultEventArgs args, CallBackActionEnded callBack);
    }
}
