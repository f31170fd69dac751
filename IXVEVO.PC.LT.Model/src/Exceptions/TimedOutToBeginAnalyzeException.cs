using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    /// <summary>
    /// An exception that is thrown when the analysis of the run has been scheduled but the given timeout for starting the analysis has passed and the analysis could not be performed.
    /// </summary>
    [System.Serializable]
    public class TimedOutToBeginAnalyzeException : AnalyzeResultException
    {
        /// <summary>
        /// Derives from AnalyzeResultException, so catch blocks for analysis failures also catch
        /// this start timeout.
        /// </summary>
        public TimedOutToBeginAnalyzeException()
        {
        }

        public TimedOutToBeginAnalyzeException(string message) : base(message)
        {
        }

        public TimedOutToBeginAnalyzeException(string message, System.Exception inner) : base(message, inner)
        {
        }

        protected TimedOutToBeginAnalyzeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
