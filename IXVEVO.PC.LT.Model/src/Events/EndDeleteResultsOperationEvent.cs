/*
 * Signals the end of a delete-results operation for a run, adding the lab run id to the
 * end-of-operation event and to its ToString text.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class EndDeleteResultsOperationEvent : EndOperationEvent
    {
        private int _labRunId;

        public EndDeleteResultsOperationEvent(int pcRunId, Operation operation, int labRunId)
            : base(pcRunId, operation)
        {
            _mustArrive = true;
            _labRunId = labRunId;
        }

        public int LabRunId
        {
            get { return _labRunId; }
        }

        public override string ToString()
        {
            // Example: a lab run id of 42 gives the base text followed by " LabRunId=42".
            return string.Format("{0} LabRunId={1}", base.ToString(), _labRunId);
        }
    }
}
