/*
 * Reports a run's RunStatus with operation NA and _mustArrive set; ToString appends the status to
 * the base text.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class RunStatusEvent : LTEvent
    {
        private RunStatus _runStatus;

        public RunStatusEvent(int pcRunId, RunStatus runStatus) : base(pcRunId)
        {
            _runStatus = runStatus;
            _operation = Operation.NA;
            _mustArrive = true;
        }

        public RunStatus RunStatus
        {
            get { return _runStatus; }
        }

        public override string ToString()
        {
            // Produces the base text, a space, then the status value's own string form.
            return string.Format("{0} {1}", base.ToString(), _runStatus);
        }
    }
}
