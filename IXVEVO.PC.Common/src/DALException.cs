/*
 * Reports a database access failure as a PCException, so code catching PCException also catches
 * it.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.Common
{
    /// <summary>
    /// A database access failure.
    /// </summary>
    [Serializable]
    public class DALException : PCException
    {
        public DALException(string message) : base(message) { }
        /// <summary>
        /// The underlying database error stays reachable through InnerException.
        /// </summary>
        public DALException(string message, Exception inner) : base(message, inner) { }
        protected DALException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
