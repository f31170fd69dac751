using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events
{
    /// <summary>
    /// Carries the result of a run when it ends.
    /// </summary>
    [Serializable]
    public class RunResultEventArgs : EventArgs
    {
        public RunResult Result { get; set; }

        public RunResultEventArgs(RunResult result)
        {
            Result = result;
        }
    }
}
