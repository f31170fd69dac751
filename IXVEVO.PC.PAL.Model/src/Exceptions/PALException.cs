/*
 * Base type for the PAL errors, built on PCException; each constructor passes its arguments on to
 * the base unchanged.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.PAL.Model.Exceptions
{
    /// <summary>
    /// Base of the PAL errors.
    /// </summary>
    [Serializable]
    public class PALException : PCException
    {
        public PALException() { }
        public PALException(string message) : base(message) { }
        /// <summary>
        /// Called by the runtime to rebuild the exception from serialized data.
        /// </summary>
        protected PALException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
