using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events
{
    /// <summary>
    /// One progress report of a testing tool: the progress state, its description and the run it
    /// belongs to. Serializable, so it can travel between the tool and the agent.
    /// </summary>
    [Serializable]
    public class TaskProgress
    {
        public string ProgressDescription { get; set; }
        public object RunId { get; set; }
        public Progresses Progress { get; set; }

        public TaskProgress(string progressDescription, object runId, Progresses progress)
        {
            ProgressDescription = progressDescription;
            RunId = runId;
            Progress = progress;
        }
    }
}
