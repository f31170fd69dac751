/*
 * Task notification that adds a log type and a description to TaskEvent. It is not bound to a run,
 * so its run id is the DUMMY_PC_RUN_ID value that TaskEvent assigns, and both added fields can be
 * changed after construction.
 */
using System;
using System.Xml.Serialization;
using IXVEVO.PC.SystemHealth.Core;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class TaskLogEvent : TaskEvent
    {
        private TrialLogType _logType;
        private string _desc;

        public TaskLogEvent(int taskId, TrialLogType type, string description) : base(taskId)
        {
            _logType = type;
            _desc = description;
        }

        public TrialLogType LogType
        {
            get { return _logType; }
            set { _logType = value; }
        }

        #region Public Members

        public string Description
        {
            get { return _desc; }
            set { _desc = value; }
        }

        #endregion

    }
}
