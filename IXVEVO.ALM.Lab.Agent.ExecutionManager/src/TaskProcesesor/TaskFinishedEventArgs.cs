/*
 * Carries the finished task to event handlers in a readonly field set by the constructor.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.TaskProcesesor
{
    using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;

    public class TaskFinishedEventArgs : System.EventArgs
    {
        public readonly ITask Task;
        
        public TaskFinishedEventArgs(ITask task)
        {
            this.Task = task;
        }
    }
}
