using System;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolAdapter.Exceptions
{
    /// <summary>
    /// An adapter operation was called out of order, e.g. Run or Stop before the testing tool was
    /// reserved.
    /// </summary>
    [Serializable]
    public class WrongFlowInAdapterException : Exception
    {
        public WrongFlowInAdapterException(string message) : base(message)
        {
        }
    }
}
