/*
 * Joins both testing tool service contracts and adds progress and run-end events; the events have
 * no OperationContract, so they are not WCF operations.
 */
using System;
using System.ServiceModel;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    [ServiceContract]
    public interface ITestingTool : IWCFTestingToolService, IBaseTestingTool
    {
        event EventHandler<ProgressEventArgs> TestProgress;
        event EventHandler<RunResultEventArgs> RunEnded;
    }
}
