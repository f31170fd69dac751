/*
 * LoadTestException subtype for OTA access failures. Its constructors chain so that the run id,
 * operation and file name are recorded as entries in the exception's Data dictionary.
 */
using System;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class OTAAccessException : LoadTestException
    {
        public OTAAccessException()
        {
        }

        public OTAAccessException(string message) : base(message)
        {
        }

        /// <summary>
        /// Stores the run id in Data under the key PCCRunID; readers must look it up by that key.
        /// </summary>
        public OTAAccessException(string message, int pcRunId) : this(message)
        {
            Data["PCCRunID"] = pcRunId;
        }

        /// <summary>
        /// Chains through (message, pcRunId) to (message), so Data ends up with three entries:
        /// PCCRunID, Operation and FileName.
        /// </summary>
        public OTAAccessException(
            string message,
            int pcRunId,
            string operation,
            string fileName) : this(message, pcRunId)
        {
            Data["Operation"] = operation;
            Data["FileName"] = fileName;
        }

        public OTAAccessException(
            string message,
            Exception inner) : base(message, inner)
        {
        }

        protected OTAAccessException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
