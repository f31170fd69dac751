/*
 * Declares a serializable exception whose distinctive constructor builds its message by formatting
 * a host version and a server version into the AgentMessages.VersionIncompatible template; the
 * other constructors forward straight to Exception.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    [Serializable]
    public class VersionNotValidException : Exception
    {
        public VersionNotValidException()
            : base()
        {
        }

        /// <summary>
        /// hostVersion is format argument 0 and serverVersion is argument 1, so the template
        /// decides where each appears.
        /// </summary>
        public VersionNotValidException(string hostVersion, string serverVersion)
            : base(string.Format(AgentMessages.VersionIncompatible, hostVersion, serverVersion))
        {
        }

        public VersionNotValidException(string message)
            : base(message)
        {
        }

        public VersionNotValidException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected VersionNotValidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
