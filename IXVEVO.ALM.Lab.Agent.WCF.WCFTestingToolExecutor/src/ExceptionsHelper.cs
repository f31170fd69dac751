/*
 * Reduces an exception to a recognised agent exception found in its inner-exception chain, or
 * wraps it when none is found. ExceptionHandler takes each listed type in list order and walks the
 * whole chain for that type. So the order of the list, not the depth in the chain, decides which
 * match wins. GetRunEndedException builds on ExceptionHandler to give one exception to report for
 * a failed run.
 */
using System;
using System.Collections.Generic;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor
{
    public static class ExceptionsHelper
    {
        /// <summary>
        /// Matching compares exact runtime types, so a subclass of one of these types is not
        /// recognised.
        /// </summary>
        static readonly List<Type> exceptionList = new List<Type> { typeof(TestingToolNonOperationalException), typeof(TestNotValidException), typeof(TestingToolNotInstalledException), typeof(TestTypeCantBeExecutedAutomaticallyException) };

        public static Exception ExceptionHandler(Exception exception, out bool isKnownException)
        {
            isKnownException = false;
            foreach (Type exceptionType in exceptionList)
            {
                // For example, an outer exception wrapping a TestNotValidException returns that
                // inner exception, with isKnownException set to true.
                Exception innerExcpetion = GetInnerExcpetion(exception, exceptionType);
                if (innerExcpetion != null)
                {
                    isKnownException = true;
                    return innerExcpetion;
                }
            }
            return exception;
        }

        public static Exception GetRunEndedException(Exception error)
        {
            bool isKnownException;
            Exception exception = ExceptionHandler(error, out isKnownException);
            if (!isKnownException)
            {
                // The original error is kept as the inner exception, and its message is formatted
                // into the run-ended text.
                return new GeneralTestingToolException(string.Format(Messages.RunEndedWithError, error.Message), error);
            }
            return exception;
        }

        private static Exception GetInnerExcpetion(Exception ex, Type exceptionType)
        {
            // The walk starts with ex itself, so an exception that is already a listed type
            // matches before any of its inner exceptions.
            for (Exception exception = ex; exception != null; exception = exception.InnerException)
            {
                if (exception.GetType().Equals(exceptionType))
                {
                    return exception;
                }
            }
            return null;
        }
    }

}
