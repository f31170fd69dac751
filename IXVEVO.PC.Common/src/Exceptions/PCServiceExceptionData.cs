/*
 * Carries an exception's type name, message, stack trace and help link as a WCF data contract, so
 * these four strings can cross a service boundary as fault data.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Common.Exceptions
{
    /// <summary>
    /// Fault data contract of a PCServiceException; Type names the exception to rebuild.
    /// </summary>
    [DataContract]
    public class PCServiceExceptionData
    {
        public PCServiceExceptionData() { }

        /// <summary>
        /// Reads from the exception without a null check, so a null argument throws here.
        /// </summary>
        public PCServiceExceptionData(Exception exception)
        {
            // The assembly-qualified name lets the receiver resolve the exact type, even from
            // another assembly.
            Type = exception.GetType().AssemblyQualifiedName;
            Message = exception.Message;
            StackTrace = exception.StackTrace;
            HelpLink = exception.HelpLink;
        }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string StackTrace { get; set; }

        [DataMember]
        public string HelpLink { get; set; }
    }
}
