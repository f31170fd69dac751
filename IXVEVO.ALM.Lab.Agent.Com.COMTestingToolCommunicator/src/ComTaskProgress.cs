/*
 * Holds one status reading from a COM testing tool so callers can compare readings by value, copy
 * one into another in place, and hand it to the agent as an AgentTaskProgress through the implicit
 * conversion, which maps the code with ComUtilities.ToAgentProgress.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator
{
    /// <summary>
    /// One status of a COM testing tool: its progress code, description and run id. Two progresses
    /// are equal when all three are; it converts to the agent's task progress.
    /// </summary>
    public class ComTaskProgress
    {
        public Progresses Progress { get; set; }
        public string ProgressDescription { get; set; }
        public object RunId { get; set; }

        public ComTaskProgress()
        {
        }

        /// <summary>
        /// Leaves RunId null; only the three-argument constructor sets it.
        /// </summary>
        public ComTaskProgress(string progressDescription, Progresses progress)
        {
            ProgressDescription = progressDescription;
            Progress = progress;
        }

        /// <summary>
        /// Same fields in the other argument order, forwarded to the constructor above.
        /// </summary>
        public ComTaskProgress(Progresses progress, string progressDescription)
            : this(progressDescription, progress)
        {
        }

        public ComTaskProgress(Progresses progress, string progressDescription, object runId)
            : this(progressDescription, progress)
        {
            RunId = runId;
        }

        /// <summary>
        /// A status with no code and no description: the tool had nothing to report.
        /// </summary>
        public bool IsEmpty()
        {
            return Progress == Progresses.UNKNOWN && string.IsNullOrEmpty(ProgressDescription);
        }

        /// <summary>
        /// Overwrites all three fields from other; a null other throws NullReferenceException.
        /// </summary>
        public void CopyFrom(ComTaskProgress other)
        {
            Progress = other.Progress;
            ProgressDescription = other.ProgressDescription;
            RunId = other.RunId;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ComTaskProgress;
            // The two-argument Equals here is the static object.Equals, so two null run ids match
            // and two separately boxed run ids of 5 match by value.
            return other != null && Progress == other.Progress && ProgressDescription == other.ProgressDescription && Equals(RunId, other.RunId);
        }

        public override int GetHashCode()
        {
            // A null description hashes as an empty string and a null RunId as a boxed 0, so equal
            // progresses always get equal hashes.
            return Progress.GetHashCode() ^ (ProgressDescription ?? string.Empty).GetHashCode() ^ (RunId ?? 0).GetHashCode();
        }

        public static bool operator ==(ComTaskProgress left, ComTaskProgress right)
        {
            // Left is tested for null by reference so the operator does not call itself; two nulls
            // are equal, and null against a non-null is not.
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ComTaskProgress left, ComTaskProgress right)
        {
            return !(left == right);
        }

        public static implicit operator AgentTaskProgress(ComTaskProgress progress)
        {
            // A null progress throws NullReferenceException here rather than converting to null.
            return new AgentTaskProgress(progress.ProgressDescription, progress.RunId, ComUtilities.ToAgentProgress(progress.Progress));
        }
    }
}
