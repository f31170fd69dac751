using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events
{
    /// <summary>
    /// Represents the result of the testing tool operation.
    /// </summary>
    [Serializable]
    public class RunResult
    {
        /// <summary>
        /// A "Null Object" of RunResults.
        /// </summary>
        public static RunResult Empty
        {
            get
            {
                return _emptyResult;
            }
        }

        /// <summary>
        /// Properties are mutable, so the shared Empty instance can be changed by any caller.
        /// </summary>
        public string ResultDesciption { get; set; }
        public object RunId { get; set; }
        public Results RunResultStatus { get; set; }
        public Exception Error { get; set; }

        /// <summary>
        /// Only the shared Empty instance uses this constructor, leaving all fields at their
        /// defaults.
        /// </summary>
        private RunResult() { }
        public RunResult(string runResultDesciprtion, object runId, Results resultState)
        {
            ResultDesciption = runResultDesciprtion;
            RunId = runId;
            RunResultStatus = resultState;
        }

        public RunResult(string runResultDesciprtion, object runId, Results resultState, Exception error)
        {
            ResultDesciption = runResultDesciprtion;
            RunId = runId;
            RunResultStatus = resultState;
            Error = error;
        }

        /// <summary>
        /// Finds whether this object is the empty result.
        /// </summary>
        /// <returns>True if it is the empty result, otherwise, false.</returns>
        public bool IsRunResultEmpty()
        {
            // Equals is not overridden, so this is a reference check: a separate result with
            // default values is not treated as empty.
            return this.Equals(_emptyResult);
        }

        /// <summary>
        /// Declared last yet set before first use, since static initializers run before any static
        /// member is read.
        /// </summary>
        private static RunResult _emptyResult = new RunResult();
    }
}
