/*
 * Serializable success flag and optional message returned by testing tool operations.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI
{
    [Serializable]
    public class Result
    {
        public bool IsSucess { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Leaves Message null; the two-argument constructor sets both values.
        /// </summary>
        public Result(bool isSucess)
        {
            this.IsSucess = isSucess;
        }
        public Result(bool isSucess,string messgae)
        {
            this.IsSucess = isSucess;
            this.Message = messgae;
        }
    }
}
