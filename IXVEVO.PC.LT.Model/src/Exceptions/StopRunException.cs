/*
 * PCServiceException thrown when stopping a run fails. It adds no state and no data contract
 * override, and each constructor forwards to the base.
 */
using System;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class StopRunException : PCServiceException
    {
        public StopRunException() { }

        public StopRunException(string message) : base(message) { }

        public StopRunException(string message, Exception inner) : base(message, inner) { }

        protected StopRunException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
