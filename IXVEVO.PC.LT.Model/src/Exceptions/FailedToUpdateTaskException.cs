/*
 * A DataProcessorManagerException that can record a task id in the standard Data dictionary.
 */
using System;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [Serializable]
    public class FailedToUpdateTaskException : DataProcessorManagerException
    {
        /// <summary>
        /// There is no parameterless constructor. This one passes no message and stores the id
        /// under the key "DPTaskID".
        /// </summary>
        public FailedToUpdateTaskException(int taskID)
        {
            this.Data.Add("DPTaskID", taskID);

        }

        public FailedToUpdateTaskException(string message)
            : base(message)
        { }

        public FailedToUpdateTaskException(string message, Exception inner)
            : base(message, inner)
        { }

        protected FailedToUpdateTaskException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

    }
}
