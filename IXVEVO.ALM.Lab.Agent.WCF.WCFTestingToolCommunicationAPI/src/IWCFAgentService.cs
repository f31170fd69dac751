/*
 * Agent-side contract that the testing tool calls to report progress and run results; TestProgress
 * and RunEnded are the WCF operations, while OnTestProgress and OnRunEnded are plain events.
 */
using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using System.ServiceModel;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    [ServiceContract()]
    public interface IWCFAgentService
    {
        event EventHandler<ProgressEventArgs> OnTestProgress;
        event EventHandler<RunResultEventArgs> OnRunEnded;

        [OperationContract]
        void TestProgress(ProgressEventArgs args);

        [OperationContract]
        void RunEnded(RunResultEventArgs args);
    }
}
