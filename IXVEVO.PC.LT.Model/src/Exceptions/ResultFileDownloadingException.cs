/*
 * Signals a failed download of a result file. It has no parameterless constructor, so every
 * instance built in code carries a message, and each constructor forwards to LoadTestException.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Thrown if result file downloaded failed. 
    /// </summary>
    [System.Serializable]
    public class ResultFileDownloadingException : LoadTestException
    {
        #region ctors

        public ResultFileDownloadingException(string message) 
            : base(message)
        {
        }

        public ResultFileDownloadingException(string message, System.Exception inner) 
            : base(message, inner)
        {
        }

        /// <summary>
        /// Lets the serializable exception be rebuilt when it is deserialized.
        /// </summary>
        protected ResultFileDownloadingException(SerializationInfo info, StreamingContext context) 
            : base(info, context)
        {
        }

        #endregion
    }
}
