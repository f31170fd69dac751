using System;
using System.Xml.Serialization;
using IXVEVO.PC.LT.Model.DataProcessor;

namespace IXVEVO.PC.LT.Model.Events
{
    /// <summary>
    /// Notifies which SLA data retrieved from result files exists
    /// </summary>
    [Serializable]
    public class SLADataEvent : LTEvent
    {
        private SLAData _data;

        public SLADataEvent(int pcRunId, SLAData data) : base(pcRunId, Operation.PublishSLA)
        {
            _data = data;
            _mustArrive = true;
        }

        public SLAData Data
        {
            get { return _data; }
        }
    }
}
