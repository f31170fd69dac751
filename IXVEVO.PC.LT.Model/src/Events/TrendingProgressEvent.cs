/*
 * Adds a trend run id to publish progress. The id appears in ToString, and so affects Equals and
 * GetHashCode. Merging is limited to other TrendingProgressEvent instances. Merge is inherited, so
 * TrendRunID is neither compared nor copied, and a merged event keeps its own value.
 */
using System;
using IXVEVO.PC.LT.Model.DataProcessor;

namespace IXVEVO.PC.LT.Model.Events
{
    //Represents an event containing data on the progress of PCLtTrendManager during execution of publish operation
    [Serializable]
    public class TrendingProgressEvent : PublishProgressEvent
    {
        private int _trendRunId = -1;

        public TrendingProgressEvent(int pcRunId, Operation operation, int totalProgress, OperationStep step, int stepProgress, PublishState publishState, int trendRunID, int dpTaskID)
            : base(pcRunId, operation, totalProgress, step, stepProgress, publishState, dpTaskID)
        {
            _trendRunId = trendRunID;
        }

        public TrendingProgressEvent(PublishState publishState, int trendRunID)
            :base(publishState)
        {
            _trendRunId = trendRunID;
        }

        public int TrendRunID
        {
            get { return _trendRunId; }
            set { _trendRunId = value; }
        }

        public override string ToString()
        {
            return String.Format("{0} TrendRunID={1}", base.ToString(), this._trendRunId);
        }

        public override bool CanMergeWith(LTEvent anotherEvent)
        {
            return base.CanMergeWith(anotherEvent) && anotherEvent is TrendingProgressEvent;
        }
    }
}
