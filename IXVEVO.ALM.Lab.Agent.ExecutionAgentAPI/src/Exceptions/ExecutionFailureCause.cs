/*
 * Maps an exception to the failure cause the server is told. FromException walks the exception and
 * its inner exceptions from the outside in. It stops at the first ExecutionAgentException, which
 * gives its stored cause, or at the first exception that CauseOf recognizes. CauseOf tests
 * exception types in a fixed order and returns General when none matches, which FromException
 * reads as "keep looking". The ExecutionAgentException constructor that takes an inner exception
 * calls FromException, so a wrapped agent exception passes its cause up to the wrapper.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    /// <summary>
    /// Tells why an execution failed. The cause is sent to the server as its integer value.
    /// </summary>
    public static class ExecutionFailureCause
    {
        /// <summary>
        /// The cause travels as its integer position, both to the server and in
        /// ExecutionAgentException serialization. Inserting or reordering members therefore changes
        /// the numbers already in use; new members belong at the end.
        /// </summary>
        public enum FailureCauses
        {
            /// <summary>
            /// General is 0, the value of an unset FailureCause, and it also stands for "no known
            /// cause".
            /// </summary>
            General,
            TestingToolFaulted,
            InitTestingToolFaulted,
            TestingToolNotInstalled,
            CanNotReserveTestingTool,
            TestingToolNotResponsive,
            TestingToolNonOperational,
            TestNotValid,
            TestNotCompatibleWithTestingTool,
            TestTypeCantBeExecutedAutomatically,
            ClientExecutionIsRunning,
            VersionNotValid
        }

        /// <summary>
        /// Finds the cause of an exception: the exception and then its inner exceptions are
        /// checked in turn, and the first one with a known cause gives it. An ExecutionAgentException
        /// gives the cause it holds. Null or an exception with no known cause gives General.
        /// </summary>
        public static FailureCauses FromException(Exception exception)
        {
            // Follows InnerException until null; a null argument skips the loop. Example: an
            // Exception wrapping a TestNotValidException, which wraps an InitTestingToolException,
            // gives TestNotValid, because the outermost recognized exception wins.
            for (Exception current = exception; current != null; current = current.InnerException)
            {
                var executionAgentException = current as ExecutionAgentException;
                if (executionAgentException != null)
                {
                    // An ExecutionAgentException ends the search even when its cause is General,
                    // so exceptions deeper in its chain are not examined.
                    return executionAgentException.FailureCause;
                }

                FailureCauses cause = CauseOf(current);
                // General from CauseOf means the type was not recognized, so the walk moves on to
                // the inner exception.
                if (cause != FailureCauses.General)
                {
                    return cause;
                }
            }
            return FailureCauses.General;
        }

        /// <summary>
        /// The first matching test wins. Order matters only where one listed type derives from
        /// another; any unlisted type gives General.
        /// </summary>
        static FailureCauses CauseOf(Exception exception)
        {
            if (exception is InitTestingToolException || exception is InitCommunicationException)
            {
                return FailureCauses.InitTestingToolFaulted;
            }
            if (exception is TestingToolNotInstalledException)
            {
                return FailureCauses.TestingToolNotInstalled;
            }
            if (exception is CanNotReserveTestingToolException)
            {
                return FailureCauses.CanNotReserveTestingTool;
            }
            if (exception is TestingToolNotResponsiveException)
            {
                return FailureCauses.TestingToolNotResponsive;
            }
            if (exception is TestingToolNonOperationalException)
            {
                return FailureCauses.TestingToolNonOperational;
            }
            if (exception is TestNotValidException)
            {
                return FailureCauses.TestNotValid;
            }
            if (exception is TestNotCompatibleWithTestingToolException)
            {
                return FailureCauses.TestNotCompatibleWithTestingTool;
            }
            if (exception is TestTypeCantBeExecutedAutomaticallyException)
            {
                return FailureCauses.TestTypeCantBeExecutedAutomatically;
            }
            if (exception is ClientExecutionIsRunningException)
            {
                return FailureCauses.ClientExecutionIsRunning;
            }
            if (exception is VersionNotValidException)
            {
                return FailureCauses.VersionNotValid;
            }
            // The generic tool and communication failures are tested after the specific types, so
            // an exception matching both gets the specific cause.
            if (exception is GeneralTestingToolException || exception is CommunicationFaultedException ||
                exception is CanNotStopException || exception is CanNotReleaseApplication)
            {
                return FailureCauses.TestingToolFaulted;
            }
            return FailureCauses.General;
        }
    }
}
