/*
 * Carries one PAL report item's data for a run. The operation is always PublishPALReportFromRun
 * and _mustArrive is set, while the data and item id are read-only after construction.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class PALDataEvent : LTEvent
    {
        private readonly string _data;
        private readonly int _PALReportItemId;
        public PALDataEvent(int pcRunId, int PALReportItemId, string data)
            : base(pcRunId, Operation.PublishPALReportFromRun)
        {
            _data = data;
            _PALReportItemId = PALReportItemId;
            _mustArrive = true;
        }

        public string Data
        {
            get { return _data; }
        }

        public int PALReportItemId
        {
            get { return _PALReportItemId; }
        }

    }
}
