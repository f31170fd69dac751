/*
 * Handles a failed maintenance task by building a failure progress message from the task's
 * maintenance information and the error text. It then sends a progress message followed by a
 * started message, both keyed by the task ID, which is also passed as the run ID.
 * ShouldSendEndMessage reports true.
 */
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    class MaintenanceTaskFailureHandler :  ITaskFailureHandler
    {
        public void Handle(ITask task, string errorMessage)
        {
            IMaintenanceTaskInformation maintenanceInfo = task.TaskInformation as IMaintenanceTaskInformation;
            var progressMessage = MaintenanceHelper.CreateFailureOnMainteneaceTaskMessage(maintenanceInfo, errorMessage);

            IMessageSender messageSender = ActivityExtensionsMethods.GetMessageSender();
            messageSender.Send(new ExecutionItemProgressMessage(task.TaskId, progressMessage));
            messageSender.Send(new ExecutionItemStartedMessage(task.TaskId, task.TaskId));
            
        }

        public bool ShouldSendEndMessage { get { return true; } }
    }
}
