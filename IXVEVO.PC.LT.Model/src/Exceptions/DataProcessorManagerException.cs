/*
 * A PCException subtype with no state of its own. FailedToQueueTaskException and
 * FailedToUpdateTaskException derive from it, so catching this type also catches both of them.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class DataProcessorManagerException : PCException
    {
        public DataProcessorManagerException()
        { }

        public DataProcessorManagerException(string message)
            : base(message)
        { }

        public DataProcessorManagerException(string message, Exception inner)
            : base(message, inner)
        { }

        protected DataProcessorManagerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
