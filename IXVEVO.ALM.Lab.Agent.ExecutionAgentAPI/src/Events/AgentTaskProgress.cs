using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events
{
    /// <summary>
    /// A task progress as the agent reports it to the server. ProgressStatus is the server's
    /// status for the progress state; it is null for states the server has no status for, and
    /// such a progress is not sent.
    /// </summary>
    [Serializable]
    public class AgentTaskProgress : TaskProgress
    {
        /// <summary>
        /// A progress with no run and no state, used where a progress has no task data of its own.
        /// </summary>
        public static AgentTaskProgress DefaultTaskProgress
        {
            get { return new AgentTaskProgress(string.Empty, Constants.EmptyEntityId, Progresses.Undefined); }
        }

        public AgentTaskProgress(string progressDescription, object runId, Progresses progress)
            : base(progressDescription, runId, progress)
        {
        }

        public AgentTaskProgress(object runId, Progresses progress)
            : this(string.Empty, runId, progress)
        {
        }

        public ProgressStatus? ProgressStatus
        {
            get { return ToProgressStatus(Progress); }
        }

        static ProgressStatus? ToProgressStatus(Progresses progress)
        {
            switch (progress)
            {
                case Progresses.Init:
                case Progresses.Initializing:
                case Progresses.Connecting:
                case Progresses.Downloading:
                    return Task.ProgressStatus.Initializing;
                case Progresses.Executing:
                case Progresses.LogicalRunning:
                case Progresses.Retry:
                case Progresses.Uploading:
                case Progresses.Busy:
                case Progresses.Paused:
                    return Task.ProgressStatus.Running;
                case Progresses.Closing:
                    return Task.ProgressStatus.Stopping;
                case Progresses.RunEnded:
                case Progresses.TestPassed:
                case Progresses.TestFailed:
                    return Task.ProgressStatus.Finished;
                case Progresses.Failed:
                case Progresses.NotLaunched:
                case Progresses.HostNotReady:
                case Progresses.TestingToolNonOperational:
                case Progresses.TestNotValid:
                case Progresses.NotSupported:
                    return Task.ProgressStatus.RunFailure;
                case Progresses.Stopped:
                    return Task.ProgressStatus.Stopped;
                case Progresses.Aborted:
                    return Task.ProgressStatus.Aborted;
                default:
                    return null;
            }
        }
    }
}
