/*
 * Reports a run-start step for a run by holding its StepProperties; the operation is set to
 * Operation.NA after the base constructor runs.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class RunStartStatusEvent : LTEvent
    {
        StepProperties _step;

        public RunStartStatusEvent(int pcRunId, StepProperties step) : base(pcRunId)
        {
            _step = step;
            _operation = Operation.NA;
        }

        public StepProperties Step
        {
            get { return _step; }
        }
    }
}
