using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Represents as exception where load test is not in a running state when it should be and updates to the run need to be made to it
    /// </summary>
    [Serializable]
    public class LoadTestNotRunningException : LoadTestException
    {
        public LoadTestNotRunningException()
        {
        }

        public LoadTestNotRunningException(string message) : base(message)
        {
        }

        public LoadTestNotRunningException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Needed for deserialization across boundaries.
        /// </summary>
        protected LoadTestNotRunningException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
