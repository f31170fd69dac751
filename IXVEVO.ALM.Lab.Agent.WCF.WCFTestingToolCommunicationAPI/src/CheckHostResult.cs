/*
 * Extends Result with a Checks payload so that a host check can report its success flag, message
 * and check details together.
 */
using System;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    [Serializable]
    public class CheckHostResult : Result
    {
        public Checks ChecksResult { get; set; }

        /// <summary>
        /// Leaves ChecksResult and Message null.
        /// </summary>
        public CheckHostResult(bool isSucess) : base(isSucess)
        {

        }
        /// <summary>
        /// Passes an empty message rather than leaving Message null.
        /// </summary>
        public CheckHostResult(bool isSucess, Checks checksResult) : base(isSucess, string.Empty)
        {
            this.ChecksResult = checksResult;
        }
        public CheckHostResult(bool isSucess, string messgae, Checks checksResult) : base(isSucess, messgae)
        {
            this.ChecksResult = checksResult;
        }
    }
}
