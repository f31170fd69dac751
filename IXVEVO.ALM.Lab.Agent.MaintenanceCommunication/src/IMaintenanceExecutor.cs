/*
 * Contract for a maintenance task: it runs the task, asks it to stop where IsSupportStop allows,
 * names its purpose and reports progress through an event.
 */
using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication
{
    public interface IMaintenanceExecutor
    {
        void ExecuteMaintenanceTask();

        void StopMaintenanceTask();

        string MaintenanceTaskPurpose { get; }

        bool IsSupportStop { get; }

        event EventHandler<AgentProgressEventArgs> Progress;
    }
}
