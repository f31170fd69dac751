using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// An exception that is thrown on attempt to perform operation, using 
    /// some storage that does not exist or is not operational.
    /// </summary>
    [System.Serializable]
    public class StorageOperationCanceledException : LoadTestException
    {
        /// <summary>
        /// Plain pass-through constructors; the type itself signals that the storage is missing or
        /// not operational.
        /// </summary>
        public StorageOperationCanceledException()
        {
        }

        public StorageOperationCanceledException(string message)
            : base(message)
        {
        }

        public StorageOperationCanceledException(string message, System.Exception inner)
            : base(message, inner)
        {
        }

        protected StorageOperationCanceledException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
