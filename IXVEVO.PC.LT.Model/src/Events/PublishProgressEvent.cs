/*
 * Extends progress reporting with a PublishState, which is printed in ToString and carried over on
 * merge. Merging is limited to other PublishProgressEvent instances. ProgressEvent.Merge calls the
 * virtual CanMergeWith first, so once the base call returns, the cast in Merge here always yields
 * an instance.
 */
using System;
using IXVEVO.PC.LT.Model.DataProcessor;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class PublishProgressEvent : ProgressEvent
    {
        /// <summary>
        /// Defaults to HANDLED_BY_DP when a constructor does not set it.
        /// </summary>
        private PublishState _publishState = PublishState.HANDLED_BY_DP;

        public PublishProgressEvent(int pcRunId, Operation operation, int totalProgress, OperationStep step, int stepProgress, PublishState publishState)
            : this(pcRunId, operation, totalProgress, step, stepProgress, publishState, -1)
        { }

        public PublishProgressEvent(int pcRunId, Operation operation, int totalProgress, OperationStep step, int stepProgress, PublishState publishState, int dpTaskID)
            : base(pcRunId, operation, totalProgress, step, stepProgress, dpTaskID)
        {
            this._publishState = publishState;
        }

        /// <summary>
        /// Uses ProgressEvent's parameterless constructor, so run id and operation are not set
        /// here, the task id is -1 and the progress totals are 0.
        /// </summary>
        public PublishProgressEvent(PublishState publishState)
        {
            _publishState = publishState;
        }

        public PublishState PublishState
        {
            get { return _publishState; }
            set { _publishState = value; }
        }

        public override string ToString()
        {
            return String.Format("{0} PublishState={1}", base.ToString(), this._publishState);
        }


        public override bool CanMergeWith(LTEvent anotherEvent)
        {
            return base.CanMergeWith(anotherEvent) && anotherEvent is PublishProgressEvent;
        }


        public override void Merge(LTEvent anotherEvent)
        {
            base.Merge(anotherEvent);
            // Cannot be null here, because base.Merge has already thrown unless this class's
            // CanMergeWith accepted the event.
            PublishProgressEvent publishProgressEvent = anotherEvent as PublishProgressEvent;
            this._publishState = publishProgressEvent._publishState;
        }
        
    }
}
