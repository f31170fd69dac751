using System.Collections.Generic;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo
{
    /// <summary>
    /// The progress of a maintenance item (percent, description, message type) with the status of
    /// each host purpose, as the server receives it (MaintenanceExecutionItemProgress).
    /// </summary>
    public class MaintenanceExecutionItemProgressInfo : IExecutionItemProgressInfo
    {
        public readonly int ProgressPercent;
        public readonly string Description;
        public readonly MessageType MessageType;
        private readonly List<HostPurposeInfo> _hostPurposes = new List<HostPurposeInfo>();

        public MaintenanceExecutionItemProgressInfo(int progressPercent, string description)
            : this(progressPercent, description, MessageType.Info)
        {
        }

        public MaintenanceExecutionItemProgressInfo(int progressPercent, string description, MessageType messageType)
        {
            ProgressPercent = progressPercent;
            Description = description;
            MessageType = messageType;
        }

        /// <summary>
        /// Adds the status of one host purpose; checks may be null when there are none to send.
        /// </summary>
        public void AddHostPurposeStatus(string purpose, HostPurposeStatus status, Check[] checks)
        {
            _hostPurposes.Add(new HostPurposeInfo { Purpose = purpose, HostPurposeStatus = status, Checks = checks });
        }

        public object GetExecutionItemProgressClass(int executionItemId)
        {
            var progress = new MaintenanceExecutionItemProgress();
            progress.ExecutionItemId = executionItemId.ToString();
            progress.ProgressPercent = ProgressPercent.ToString();
            progress.ProgressDescription = Description;
            progress.ProgressStatus = MessageType;
            progress.HostPurposeInfo = _hostPurposes.Count > 0 ? _hostPurposes.ToArray() : null;
            return progress;
        }
    }
}
