using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// An excaption indicating LR is collating results on the controller machine and the PC DeleteResults request can't be done.
    /// </summary>
    [System.Serializable]
    public class RunIsNotInCollatingResultsOperationException : PCException
    {
        /// <summary>
        /// A public field set only by the int constructor; it keeps the value 0 for every other
        /// constructor and after deserialization through the base constructor.
        /// </summary>
        public int pcRunId = 0;
        public RunIsNotInCollatingResultsOperationException()
        {}

        public RunIsNotInCollatingResultsOperationException(int _pcRunId)
        {
            pcRunId = _pcRunId;
        }

        public RunIsNotInCollatingResultsOperationException(string message)
            : base(message)
        { }

        public RunIsNotInCollatingResultsOperationException(string message, System.Exception inner)
            : base(message, inner)
        { }

        protected RunIsNotInCollatingResultsOperationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
