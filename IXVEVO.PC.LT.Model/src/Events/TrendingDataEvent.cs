/*
 * Carries TrendingData for a run together with a trend run id, always under
 * Operation.PublishTrends and with _mustArrive set.
 */
using System;
using IXVEVO.PC.LT.Model.DataProcessor;

namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Notifies which trending data retrieved from result files exists
    /// </summary>
    [Serializable]
    public class TrendingDataEvent:LTEvent
    {
        /// <summary>
        /// Both fields are readonly, so only the constructor assigns them.
        /// </summary>
        readonly private TrendingData _data;
        readonly private int _trendRunID;

        /// <summary>
        /// pcRunId goes to the base, while trendRunID is kept here and is never passed to the base.
        /// </summary>
        public TrendingDataEvent(int pcRunId, int trendRunID, TrendingData data) : base(pcRunId, Operation.PublishTrends)
        {
            _data = data;
            _trendRunID = trendRunID;
            _mustArrive = true;
        }
        
        public TrendingData Data
        {
            get { return _data; }
        }

        public int TrendRunID
        {
            get { return _trendRunID; }
        }
    }
}
