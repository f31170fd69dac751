/*
 * Defines the exception type for infrastructure failures, with the three usual constructors
 * passing message and inner exception to Exception.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Exceptions
{
    /// <summary>
    /// Problem in the infra.
    /// </summary>
    public class InfraException : Exception
    {
        public InfraException()
        {
        }

        public InfraException(string message) : base(message)
        {
        }

        public InfraException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
