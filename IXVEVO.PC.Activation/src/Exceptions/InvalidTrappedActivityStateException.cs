/*
 * Reports a trapped activity that ended in a state its trapper does not allow. It derives directly
 * from Exception, so catch blocks for ActivationException do not handle it.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Exceptions
{
    [Serializable]
    public class InvalidTrappedActivityStateException : Exception
    {
        public InvalidTrappedActivityStateException()
        {
        }

        /// <summary>
        /// Builds the message from the two values. For example, state Canceled and name X give
        /// "Unexpected state Canceled for wrapped activity X".
        /// </summary>
        public InvalidTrappedActivityStateException(ActivityState state, string activityName)
            : base(string.Format("Unexpected state {0} for wrapped activity {1}", state, activityName))
        {
        }

        public InvalidTrappedActivityStateException(string message)
            : base(message)
        {
        }

        public InvalidTrappedActivityStateException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected InvalidTrappedActivityStateException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
