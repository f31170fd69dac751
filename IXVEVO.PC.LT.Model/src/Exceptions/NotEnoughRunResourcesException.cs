using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// NotEnoughRunResourcesException is thrown when attempting to start a run, and there are not enough resources configured to run it.
    /// </summary>
    
    [Serializable]
    public class NotEnoughRunResourcesException : LoadTestException
    {
        /// <summary>
        /// Base for resource shortages at run start; machine allocation failures derive from it.
        /// </summary>
        public NotEnoughRunResourcesException()
        { }

        public NotEnoughRunResourcesException(string message)
            : base(message)
        { }

        public NotEnoughRunResourcesException(string message, Exception inner)
            : base(message, inner)
        { }

        protected NotEnoughRunResourcesException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
