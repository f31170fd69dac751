using System.Collections.Generic;

namespace IXVEVO.PC.SystemHealth.Core
{
    /// <summary>
    /// The command interface.
    /// </summary>
    public interface ICommand
    {
        /// <summary>
        /// Name of the trial type that ExecuteTrialActivity resolves with Type.GetType, so it must
        /// name a type that implements ITrial.
        /// </summary>
        string ClassName { get; set; }

        int TaskId { get; set; }

        Dictionary<string, string> Params { get; set; }
    }

    /// <summary>
    /// Request states (PauseRequested, ContinueRequested, AbortRequested) are issued to a task,
    /// while the others are reported by it; the numeric values are explicit so stored or
    /// transmitted states keep their meaning if members are reordered.
    /// </summary>
    public enum TrialTaskState
    {
        /// <summary>
        /// The task is actively running.
        /// </summary>
        Running = 0,

        /// <summary>
        /// A pause request has been issued to the task.
        /// </summary>
        PauseRequested = 1,

        /// <summary>
        /// The task has acknowledged pause request and has stopped execution.
        /// </summary>
        Paused = 2,

        /// <summary>
        /// A continue request has been issued to the task.
        /// </summary>
        ContinueRequested = 3,

        /// <summary>
        /// An abort request has been issued to the task.
        /// </summary>
        AbortRequested = 4,

        /// <summary>
        /// The task has finished running.
        /// </summary>
        Finished = 5,
    }

    /// <summary>
    /// The trial log report type
    /// </summary>
    public enum TrialLogType
    {
        /// <summary>
        /// informational type
        /// </summary>
        Info = 0,

        /// <summary>
        /// warning type
        /// </summary>
        Warning = 1,

        /// <summary>
        /// The error type
        /// </summary>
        Error = 2
    }
}
