/*
 * A marker exception that stores nothing beyond Exception. Each public constructor passes its
 * message and inner exception to the base, and the protected serialization constructor lets a
 * formatter restore them.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// An application proxy (client or service side) could not be created.
    /// </summary>
    [Serializable]
    public class ProxyCreationException : Exception
    {
        public ProxyCreationException()
        {
        }

        public ProxyCreationException(string message)
            : base(message)
        {
        }

        public ProxyCreationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ProxyCreationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
