/*
 * Marks a failed LTOM retrieval. It adds no fields, and each constructor only forwards to
 * LoadTestException, so handlers can catch it by its own type or through that base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Should be thrown when retrieval for LTOM does not succeed. 
    /// </summary>
    [System.Serializable]
    public class LTOMRetrievalException : LoadTestException
    {
        public LTOMRetrievalException()
        {
        }

        public LTOMRetrievalException(string message) 
            : base(message)
        {
        }

        public LTOMRetrievalException(string message, System.Exception inner) 
            : base(message, inner)
        {
        }

        /// <summary>
        /// Needed so the serializable type can be rebuilt when it is deserialized.
        /// </summary>
        protected LTOMRetrievalException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }
    }
}
