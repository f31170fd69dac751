/*
 * Reports the progress of one operation on a PC run as an LTEvent, optionally tied to a
 * data-processor task id. A compatible progress event can be merged into another, so the receiving
 * event takes on the newer progress values. An event created with step Terminating is marked
 * must-arrive and is never merged in either direction. Equality and hashing are both derived from
 * ToString, which subclasses extend, so every value they print takes part.
 */
using System;
using IXVEVO.PC.Globalization;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class ProgressEvent : LTEvent, IMergeableEvent
    {
        private int _stepProgress;
        private int _totalProgress;
        private OperationStep _step;
        private string _comment = string.Empty;
        /// <summary>
        /// Defaults to -1. CanMergeWith compares this id, so events left at -1 merge only with
        /// other events at -1.
        /// </summary>
        private int _dpTaskID = -1;

        public ProgressEvent() { }

        public ProgressEvent(int pcRunId, Operation operation, int totalProgress, OperationStep step, int stepProgress)
            : this(pcRunId, operation, totalProgress, step, stepProgress, -1) { }

        public ProgressEvent(int pcRunId, Operation operation, int totalProgress, OperationStep step, int stepProgress, int dpTaskID)
        {
            this._pcRunId = pcRunId;
            this._operation = operation;
            this._stepProgress = stepProgress;
            this._totalProgress = totalProgress;
            this._step = step;
            this._dpTaskID = dpTaskID;

            // Only the constructor sets must-arrive, and only for Terminating. Changing Step later
            // through its setter neither sets nor clears the flag.
            if (_step == OperationStep.Terminating)
            {
                _mustArrive = true;
            }
        }

        public int StepProgress
        {
            get { return _stepProgress; }
            set { _stepProgress = value; }
        }

        public int TotalProgress
        {
            get { return _totalProgress; }
            set { _totalProgress = value; }
        }

        public string Comment
        {
            get
            {
                // A null stored through the setter or copied in by Merge reads back as empty, so
                // ToString, and with it Equals, never sees null here.
                if (_comment == null)
                {
                    return string.Empty;
                }
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        public OperationStep Step
        {
            get { return _step; }
            set { _step = value; }
        }

        public int DpTaskID
        {
            get { return _dpTaskID; }
            set { _dpTaskID = value; }
        }

        public override string ToString()
        {
            return String.Format("{0} StepProgress={1} TotalProgress={2} Step={3} Comment={4} DPTaskId={5}", base.ToString(), this.StepProgress, this.TotalProgress, _step, this.Comment, _dpTaskID);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (!(obj is ProgressEvent))
            {
                return false;
            }

            ProgressEvent peObj = obj as ProgressEvent;
            // Compares the full printed forms. Because ToString is virtual, a ProgressEvent and a
            // PublishProgressEvent with the same base values are unequal, since the latter appends
            // its PublishState text.
            return peObj.ToString() == this.ToString();
        }

        public override int GetHashCode()
        {
            // Uses the same string as Equals, so equal events hash alike. Setting any printed
            // property changes the hash.
            return ToString().GetHashCode();
        }

        //--- next methods merge the event to last arrive event if they need to be merged
        public virtual bool CanMergeWith(LTEvent anotherEvent)
        {
            if (anotherEvent is ProgressEvent)
            {
                ProgressEvent otherProgressEvent = anotherEvent as ProgressEvent;

                // Example: this event has total 40 and the other has total 55, with the same run,
                // operation and task id and neither marked must-arrive, so they can merge. If the
                // other had total 30, this returns false and Merge would throw.
                if (_pcRunId == otherProgressEvent.PCRunId && _operation == otherProgressEvent._operation && _dpTaskID == otherProgressEvent._dpTaskID && _totalProgress <= otherProgressEvent._totalProgress
                    && !_mustArrive && !otherProgressEvent._mustArrive)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }

        public virtual void Merge(LTEvent anotherEvent)
        {
            // CanMergeWith is virtual, so the stricter checks in subclasses also apply here before
            // anything is copied.
            if (!CanMergeWith(anotherEvent))
            {
                throw new InvalidOperationException(String.Format(ResourceManager.ExceptionMessages[StringKey.ExMsgEventCannotBeMerged], anotherEvent));
            }

            ProgressEvent progress = anotherEvent as ProgressEvent;

            if (progress != null)
            {
                // Copies the values that change between reports. Run id, operation and task id are
                // already equal under CanMergeWith, and must-arrive is false on both events, so
                // those are left as they are.
                _stepProgress = progress._stepProgress;
                _step = progress._step;
                _subOperation = progress._subOperation;
                _totalProgress = progress._totalProgress;
                _comment = progress._comment;
            }
        }
    }
}
