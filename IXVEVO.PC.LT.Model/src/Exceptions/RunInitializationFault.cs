using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Represents an Load Test exceptions for load test service
    /// </summary>
    [DataContract]
    public class RunInitializationFault : PCServiceExceptionData
    {
        public RunInitializationFault()
        {

        }

        public RunInitializationFault(Exception exception) : base(exception)
        {

        }
    }
}
