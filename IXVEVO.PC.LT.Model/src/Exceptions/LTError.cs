/*
 * Error event rather than an exception: it extends LTEvent with an optional Exception and always
 * reports MustArrive as true. Most constructors chain so that the run id and operation reach the
 * base, then store the exception and sub-operation. ToString appends the exception's message.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Represents an LT Error
    /// </summary>
    [Serializable]
    public class LTError : Events.LTEvent
    {
        private Exception _exception;

        public LTError() 
        {
            _mustArrive = true;
        }

        public LTError(int pcRunId, Operation operation) : base(pcRunId, operation)
        {
            _mustArrive = true;
        }

        /// <summary>
        /// Uses the base constructor that takes only an operation, so no run id is supplied here.
        /// </summary>
        public LTError(Exception exception, Operation operation) : base(operation)
        {
            _mustArrive = true;
            _exception = exception;
        }

        public LTError(int pcRunId, Exception exception, Operation operation) : this(pcRunId, operation)
        {
             _exception = exception;
        }

        public LTError(int pcRunId, Exception exception, Operation operation, SubOperation subOperation): this(pcRunId, exception, operation)
        {
             _subOperation = subOperation;
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        public override string ToString()
        {
            // A null exception yields an empty error text instead of throwing.
            return string.Format("{0} Error = {1}", base.ToString(), _exception != null ? _exception.Message : string.Empty);
        }

        public override bool MustArrive
        {
            get
            {
                return true;
            }
        }
    }
}
