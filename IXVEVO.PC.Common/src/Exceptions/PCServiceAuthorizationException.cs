/*
 * Represents an authorization failure in a PC service call and can be caught as
 * PCServiceException; it has only the parameterless, message and message-with-cause constructors.
 */
using System;

namespace IXVEVO.PC.Common.Exceptions {
    [Serializable]
    public class PCServiceAuthorizationException : PCServiceException {

        public PCServiceAuthorizationException() {
        }

        public PCServiceAuthorizationException(string message)
            : base(message) {
        }

        public PCServiceAuthorizationException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
