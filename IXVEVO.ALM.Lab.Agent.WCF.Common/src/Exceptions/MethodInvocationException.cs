/*
 * Defines no fields of its own: its constructors forward to Exception. The protected constructor
 * takes SerializationInfo and StreamingContext so that a formatter can recreate the exception
 * after serializing it.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// A service method could not be invoked.
    /// </summary>
    [Serializable]
    public class MethodInvocationException : Exception
    {
        public MethodInvocationException()
        {
        }

        public MethodInvocationException(string message)
            : base(message)
        {
        }

        public MethodInvocationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected MethodInvocationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
