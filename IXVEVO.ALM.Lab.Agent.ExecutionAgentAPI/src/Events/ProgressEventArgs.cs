using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events
{
    /// <summary>
    /// Carries a testing tool's progress report.
    /// </summary>
    [Serializable]
    public class ProgressEventArgs : EventArgs
    {
        public TaskProgress TaskProgress { get; set; }

        public ProgressEventArgs(TaskProgress taskProgress)
        {
            TaskProgress = taskProgress;
        }
    }
}
