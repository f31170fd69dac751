/*
 * Task notification reporting whether a task passed and its result text, with _mustArrive set;
 * both values can be changed after construction.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Notifies that a task finished execution
    /// </summary>
    [Serializable]
    public class TaskResultEvent : TaskEvent
    {
        /// <summary>
        /// Passed and Result are set independently; nothing here ties the text to the flag.
        /// </summary>
        private bool   _passed;
        private string _result;

        public TaskResultEvent(int taskId, bool passed, string result) : base(taskId)
        {
            _passed = passed;
            _result = result;
            _mustArrive = true;
        }

        public bool Passed
        {
            get { return _passed; }
            set { _passed = value; }
        }
        public string Result
        {
            get { return _result; }
            set { _result = value; }
        }
    }
}
