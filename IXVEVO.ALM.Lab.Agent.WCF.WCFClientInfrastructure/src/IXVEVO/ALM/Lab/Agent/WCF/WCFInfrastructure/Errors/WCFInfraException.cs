using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Errors
{
    /// <summary>
    /// A failure inside the WCF infrastructure itself (behaviours, inspectors), as opposed to a
    /// communication failure or an error of the called service.
    /// </summary>
    [Serializable]
    public class WCFInfraException : Exception
    {
        public WCFInfraException(string message) : base(message)
        {
        }

        public WCFInfraException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected WCFInfraException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
