/*
 * Reports a failed test task by sending a HostFailedMessage that carries the host name, the error
 * text and a cause derived from the task's FailureException.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Task
{
    using ExecutionAgentAPI;
    using ExecutionAgentAPI.Task;
    using ExecutionAgentAPI.Exceptions;
    using Activities;
    using Messaging;

    internal class TestTaskFailureHandler : ExecutionAgentAPI.ITaskFailureHandler
    {
        public void Handle(ITask task, string errorMessage)
        {
            ExecutionFailureCause.FailureCauses cause = ExecutionFailureCause.FromException(task.FailureException);

            Message msg = new HostFailedMessage(task.TaskId, ActivityExtensionsMethods.HostName,
                                                (int)cause, errorMessage);
            ActivityExtensionsMethods.GetMessageSender().Send(msg);            
        }

        /// <summary>
        /// Always false, so Task.ShouldSendEndMessage is false whenever a failure exception is set.
        /// </summary>
        public bool ShouldSendEndMessage
        {
            get { return false; }
        }
    }
}
