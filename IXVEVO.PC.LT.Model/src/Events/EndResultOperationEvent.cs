/*
 * End-of-operation event that can also carry the ResultStatistics of the result operation; the
 * statistics stay null after the two-argument constructor and can be set later.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class EndResultOperationEvent : EndOperationEvent
    {
        private ResultStatistics _resultStatistics;

        public EndResultOperationEvent(int pcRunId, Operation operation)
            : base(pcRunId, operation)
        {
            _mustArrive = true;
        }

        /// <summary>
        /// Chains to the two-argument constructor first, so _mustArrive is set before the
        /// statistics are stored.
        /// </summary>
        public EndResultOperationEvent(int pcRunId, Operation operation, ResultStatistics resultStatistics)
            : this(pcRunId, operation)
        {
            _resultStatistics = resultStatistics;
        }

        public ResultStatistics ResultStatistics
        {
            get { return _resultStatistics; }
            set { _resultStatistics = value; }
        }
    }
}
