using System;
using IXVEVO.PC.SystemHealth.Core;

namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Base for task notifications; task events carry a task id rather than a real run id.
    /// </summary>
    [Serializable]
    public class TaskEvent : LTEvent
    {
        /// <summary>
        /// Static and mutable, so any code can change the value every later task event receives.
        /// </summary>
        public static int DUMMY_PC_RUN_ID = -911;

        private int _taskId;

        public TaskEvent(int taskId)
        {
            this._taskId = taskId;
            // Notifications which are not bound to a run will have a dummy PC RUN ID
            _pcRunId = DUMMY_PC_RUN_ID;
        }


        public int TaskId
        {
            get { return _taskId; }
            set { _taskId = value; }
        }
    }
}
