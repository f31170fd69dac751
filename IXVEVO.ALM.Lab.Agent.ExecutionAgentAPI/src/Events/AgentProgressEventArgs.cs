using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events
{
    /// <summary>
    /// A progress raised by an executor: the progress information the server receives and the
    /// task progress it came from.
    /// </summary>
    public class AgentProgressEventArgs : EventArgs
    {
        public IExecutionItemProgressInfo ProgressInfo { get; set; }
        public AgentTaskProgress TaskProgress { get; set; }

        public AgentProgressEventArgs(IExecutionItemProgressInfo progressInfo, AgentTaskProgress taskProgress)
        {
            ProgressInfo = progressInfo;
            TaskProgress = taskProgress;
        }
    }
}
