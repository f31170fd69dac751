/*
 * LoadTestException subtype for a failure to recover run results. Its GetDataContractType override
 * pairs it with the RecoverResultsFault data contract, and the constructors only forward to the
 * base.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class RecoverResultsException : LoadTestException
    {
        public RecoverResultsException()
        {
        }

        public RecoverResultsException(string message) : base(message)
        {
        }

        public RecoverResultsException(string message, Exception inner) : base(message, inner)
        {
        }

        protected RecoverResultsException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Names RecoverResultsFault as the contract type for this exception.
        /// </summary>
        protected override Type GetDataContractType()
        {
            return typeof(RecoverResultsFault);
        }
    }
}
