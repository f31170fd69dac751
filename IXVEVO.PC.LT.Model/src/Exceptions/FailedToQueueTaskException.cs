/*
 * A DataProcessorManagerException that can record the QC run id in the standard Data dictionary.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToQueueTaskException : DataProcessorManagerException
    {
        /// <summary>
        /// There is no parameterless constructor. This one passes no message and stores the id
        /// under the key "QCRunID".
        /// </summary>
        public FailedToQueueTaskException(int qcRunID)
        {
            this.Data.Add("QCRunID", qcRunID);

        }

        public FailedToQueueTaskException(string message)
            : base(message)
        { }

        public FailedToQueueTaskException(string message, Exception inner)
            : base(message, inner)
        { }

        protected FailedToQueueTaskException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
