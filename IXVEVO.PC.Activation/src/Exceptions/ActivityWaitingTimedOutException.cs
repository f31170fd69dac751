/*
 * Serializable ActivationException subtype named for a timed-out wait on an activity; it adds no
 * state and only forwards the standard constructors, including the protected deserialization one.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Activation.Exceptions
{
    [Serializable] public class ActivityWaitingTimedOutException : ActivationException
    {
        public ActivityWaitingTimedOutException()  
        {
        }

        public ActivityWaitingTimedOutException(string message) : base(message)
        {
        }

        public ActivityWaitingTimedOutException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected ActivityWaitingTimedOutException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
            
        }
    }
}
