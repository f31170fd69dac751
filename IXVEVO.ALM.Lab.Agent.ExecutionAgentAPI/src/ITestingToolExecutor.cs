/*
 * Contract for running one task on a testing tool: ExecuteTask starts it, StopTask or AbortTask
 * ends it, and events report start, progress and end.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    using System;
    using Events;

    public interface ITestingToolExecutor
    {
        void ExecuteTask(ITaskInformation taskInformation);
        void StopTask();
        void AbortTask();

        event EventHandler<AgentProgressEventArgs> Progress;
        event EventHandler<RunResultEventArgs> RunEnded;
        event EventHandler<AgentProgressEventArgs> RunStarted;
    }
}
