using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// A task cannot be added while another task of the same type is running.
    /// </summary>
    [Serializable]
    public class MultipleTasksException : Exception
    {
        public int RunningTaskId { get; private set; }
        public int NewTaskId { get; private set; }

        public MultipleTasksException(string message, int runningTaskId, int newTaskId)
            : base(message)
        {
            RunningTaskId = runningTaskId;
            NewTaskId = newTaskId;
        }
    }
}
