using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor
{
    /// <summary>
    /// The testing tool did not confirm an operation (a stop) within its time limit.
    /// </summary>
    [Serializable]
    public class TimeOutException : Exception
    {
        public TimeOutException(string message) : base(message)
        {
        }
    }
}
