/*
 * Signals that no configuration provider is set, prefixing caller text with a fixed message and
 * optionally keeping request details in Data.
 */
using IXVEVO.PC.Common.Exceptions;
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.Rest.Exceptions
{
    [Serializable]
    public sealed class NoConfigurationException : PCRemoteException
    {
        /// <summary>
        ///     error message.
        /// </summary>
        private static string ERROR_MESSAGE = "No configuration provider was set, please initialize the configration before use. ";

        /// <summary>
        /// Passes no message, so the fixed prefix is not applied.
        /// </summary>
        public NoConfigurationException() : base() { }
        public NoConfigurationException(string message) : base(ERROR_MESSAGE + message) { }
        /// <summary>
        /// Keeps requestInfo under a Data key, readable without parsing the message.
        /// </summary>
        public NoConfigurationException(string message, string requestInfo) : base(ERROR_MESSAGE + message)
        {
            this.Data.Add("client_requiest_info", requestInfo);
        }
        public NoConfigurationException(string message, Exception inner, string requestInfo) : base(ERROR_MESSAGE + message, inner) { this.Data.Add("client_requiest_info", requestInfo);}
        /// <summary>
        /// Private since the class is sealed; state is restored by the base.
        /// </summary>
        private NoConfigurationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
