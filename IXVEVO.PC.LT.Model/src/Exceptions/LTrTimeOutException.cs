/*
 * Declares two exception types. RunInitializationException covers failures while initializing a
 * run and maps to the RunInitializationFault data contract. ScriptDownloadingTimeOutException
 * derives from it and covers a timeout while downloading scripts. Both only forward their
 * constructor arguments to their bases.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// Exception represents an operation error
    /// </summary>
    [Serializable]
    public class RunInitializationException : LoadTestException
    {
        public RunInitializationException()
        {
        }

        public RunInitializationException(string message) : base(message)
        {
        }

        public RunInitializationException(string message, Exception inner) : base(message, inner)
        {
        }

        protected RunInitializationException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Returns RunInitializationFault; subclasses that do not override this, such as
        /// ScriptDownloadingTimeOutException, report the same fault type.
        /// </summary>
        protected override Type GetDataContractType()
        {
            return typeof(RunInitializationFault);
        }
    }

    /// <summary>
    /// Exception represents an operation error TimeOut
    /// </summary>
    [Serializable]
    public class ScriptDownloadingTimeOutException : RunInitializationException
    {
        public ScriptDownloadingTimeOutException()
        {
        }

        public ScriptDownloadingTimeOutException(string message) : base(message)
        {
        }

        public ScriptDownloadingTimeOutException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Protected serialization constructor, so the timeout exception can be rebuilt when
        /// deserialized.
        /// </summary>
        protected ScriptDownloadingTimeOutException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
