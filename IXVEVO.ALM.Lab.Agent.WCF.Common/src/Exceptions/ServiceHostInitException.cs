/*
 * Exception for a testing tool service host that could not start. Its IsServiceNotInstalled flag
 * separates a missing installation from other start failures. The flag is set only by the two
 * constructors that take it and is false otherwise. It survives serialization through
 * GetObjectData and the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions
{
    /// <summary>
    /// The testing tool's service host could not be started; IsServiceNotInstalled tells that the
    /// testing tool is not installed at all.
    /// </summary>
    [Serializable]
    public class ServiceHostInitException : Exception
    {
        public bool IsServiceNotInstalled { get; private set; }

        public ServiceHostInitException()
        {
        }

        public ServiceHostInitException(string message)
            : base(message)
        {
        }

        public ServiceHostInitException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ServiceHostInitException(string message, bool isServiceNotInstalled)
            : base(message)
        {
            IsServiceNotInstalled = isServiceNotInstalled;
        }

        public ServiceHostInitException(string message, bool isServiceNotInstalled, Exception innerException)
            : base(message, innerException)
        {
            IsServiceNotInstalled = isServiceNotInstalled;
        }

        protected ServiceHostInitException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetBoolean throws SerializationException when the key is absent, so this name must
            // match the one GetObjectData writes.
            IsServiceNotInstalled = info.GetBoolean("IsServiceNotInstalled");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Base data is written first, then the flag, under the same key the serialization
            // constructor reads.
            info.AddValue("IsServiceNotInstalled", IsServiceNotInstalled);
        }
    }
}
