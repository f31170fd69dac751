/*
 * Marks the end of an operation for a run; both constructors set the inherited _mustArrive flag,
 * and a settable flag records whether post-run operations are to be cancelled.
 */
using System;

namespace IXVEVO.PC.LT.Model.Events
{
    [Serializable]
    public class EndOperationEvent : LTEvent
    {
        /// <summary>
        /// Stays false unless the three-argument constructor or the setter changes it.
        /// </summary>
        private bool _cancelPostRunTimeOperations;
        public EndOperationEvent(int pcRunId, Operation operation) : base(pcRunId, operation)
        {
            _mustArrive = true;
        }

        public EndOperationEvent(int pcRunId, Operation operation, bool cancelPostRunTimeOperations): base(pcRunId, operation)
        {
            _mustArrive = true;
            _cancelPostRunTimeOperations = cancelPostRunTimeOperations;
        }

        public bool CancelPostRunTimeOperations
        {
            get { return _cancelPostRunTimeOperations; }
            set { _cancelPostRunTimeOperations = value; }
        }
    }
}
