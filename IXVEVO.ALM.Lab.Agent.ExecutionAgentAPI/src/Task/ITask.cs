/*
 * Declares the task model. A task holds its execution item, task information, state, session id
 * and failure exception. It raises OnOperationRequested with a stop or abort request and raises
 * Finished when it completes. A task manager collects tasks and announces each added one through
 * TaskAdded. A failure handler receives a task together with an error message.
 */
using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor.Activities;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task
{
    using System.Xml.Serialization;

    public delegate void OnOperationRequestedDelegate(StateOperation newState);

    public delegate void TaskAddedHandler(ITask task);

    public enum TaskExecutionState
    {
        Undefined,
        Initialized,
        Stopped,
        Aborted,
        Finished
    }

    public interface ITask
    {
        event OnOperationRequestedDelegate OnOperationRequested;

        TaskExecutionState ExecutionState { get; set; }

        StateOperation RequestedOperation { get; }

        ExecutionItem ExecutionItem { get; set; }

        ITaskInformation TaskInformation { get; }

        int TaskId { get; }

        Exception FailureException { get; set; }

        int ExecutionSessionId { get; set; }

        ITaskFailureHandler TaskFailureHandler { get; }

        /// <summary>
        /// The same flag appears on ITaskFailureHandler, so a task can take its answer from its
        /// handler.
        /// </summary>
        bool ShouldSendEndMessage { get; }

        void FinalizeTask();

        void Abort();

        event EventHandler Finished;

        /// <summary>
        /// Takes a fresh execution item to refresh this task's state.
        /// </summary>
        void Update(ExecutionItem exeutionItem);
    }

    public interface ITaskManager
    {
        void AddTask(ITask task);

        event TaskAddedHandler TaskAdded;

        /// <summary>
        /// Only the item is passed, so the implementation must match it to an existing task.
        /// </summary>
        void UpdateTask(ExecutionItem executionItem);

        System.Collections.Generic.ICollection<ITask> Tasks { get; }
    }
}

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    public interface ITaskFailureHandler
    {
        void Handle(Task.ITask task, string errorMessage);

        bool ShouldSendEndMessage { get; }
    }
}
