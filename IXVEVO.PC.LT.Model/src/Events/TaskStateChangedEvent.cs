/*
 * Task notification carrying a task's new TrialTaskState, with _mustArrive set and the state
 * settable after construction; its run id is TaskEvent's dummy value.
 */
using System;
using System.Xml.Serialization;
using IXVEVO.PC.SystemHealth.Core;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class TaskStateChangedEvent : TaskEvent
    {
        private TrialTaskState _state;
        public TaskStateChangedEvent(int taskId, TrialTaskState state) : base(taskId)
        {
            _state = state;
            _mustArrive = true;
        }

        public TrialTaskState State
        {
            get { return _state; }
            set { _state = value; }
        }
    }
}
