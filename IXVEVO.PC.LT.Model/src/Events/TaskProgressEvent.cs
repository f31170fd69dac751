/*
 * Task notification holding a progress value for a task; the value is stored as given, with no
 * range check, and can be replaced through TaskProgress.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class TaskProgressEvent : TaskEvent
    {
        private int _progress;

        public TaskProgressEvent(int taskId, int progress) : base(taskId)
        {
            _progress = progress;
        }

        public int TaskProgress
        {
            get { return _progress; }
            set { _progress = value; }
        }
    }
}
