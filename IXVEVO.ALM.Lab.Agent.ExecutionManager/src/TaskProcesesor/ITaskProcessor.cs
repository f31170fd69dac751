namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.TaskProcesesor
{
    using System;
    using ExecutionAgentAPI.Task;

    /// <summary>
    /// Processes tasks received from the server.
    /// </summary>
    public interface ITaskProcessor
    {
        /// <summary>
        /// Procees the provided task
        /// </summary>
        /// <param name="newTask">The task that needs to be processed</param>
        void ProcessTask(ITask newTask);
        
        /// <summary>
        /// Event that should be fired when the task processor has finished processing the task.
        /// </summary>
        event EventHandler<TaskFinishedEventArgs> TaskFinished;
    }
}
