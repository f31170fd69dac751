/*
 * A LoadTestException that attaches run details to the standard Data dictionary under fixed string
 * keys. Handlers can read those details without knowing this type.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// AnalyzeResultException indicates exception from analyze logic
    /// </summary>
    [Serializable]
    public class AnalyzeResultException : LoadTestException
    {
        public AnalyzeResultException()
        { }

        
        public AnalyzeResultException(string message)
            : base(message)
        { }
        

        /// <summary>
        /// Stores the run id under the key "PCCRunID". Readers of Data must look it up with exactly
        /// that text.
        /// </summary>
        public AnalyzeResultException(string message, int pcRunId): this (message)
        {
            this.Data["PCCRunID"] = pcRunId;
        }

        /// <summary>
        /// Chains through the two-argument constructor, so Data ends up holding PCCRunID,
        /// ZippedResult and TargetDir.
        /// </summary>
        public AnalyzeResultException(string message, int pcRunId, string zippedResult, string targetDir):this(message, pcRunId)
        {
            this.Data["ZippedResult"] = zippedResult;
            this.Data["TargetDir"] = targetDir;
        }

        public AnalyzeResultException(string message, Exception inner)
            : base(message, inner)
        { }

        protected AnalyzeResultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
