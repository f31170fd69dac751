/*
 * A PCException that can carry a run id in RunId. Only the int constructor and the setter assign
 * the id, so with any other constructor it stays 0.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class AlreadyCollatingResultsException: PCException
    {
        int _runId;

        public AlreadyCollatingResultsException()
        { }

        /// <summary>
        /// Passes no message to the base class and only records the run id.
        /// </summary>
        public AlreadyCollatingResultsException(int pcRunId)
        {
            this._runId = pcRunId;
        }

        public AlreadyCollatingResultsException(string message)
            : base(message)
        { }

        public AlreadyCollatingResultsException(string message, Exception inner)
            : base(message, inner)
        { }

        protected AlreadyCollatingResultsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
		
		
		 public int RunId
        {
            get
            {
                return _runId;
            }
            set
            {
                _runId = value;
            }
        }
    }
}
