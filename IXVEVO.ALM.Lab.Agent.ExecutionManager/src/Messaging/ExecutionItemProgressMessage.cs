/*
 * Reports an execution item's progress to the server reporter as XML. The progress info object
 * produced for the item ID is serialized with XmlSerializer and passed to
 * ExecutionItemRunProgress. The message never expires. A queued one can be overridden by a later
 * progress message for the same item, which replaces only its progress info and keeps the item ID.
 */
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging
{
    using System;
    using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;

    public class ExecutionItemProgressMessage : Message, IOverrideableMessage
    {
        /// <summary>
        /// Not readonly because OverrideWith replaces it with a newer message's info.
        /// </summary>
        private IExecutionItemProgressInfo _progressInfo;

        public ExecutionItemProgressMessage(int executionItemId, IExecutionItemProgressInfo progressInfo)
            : base(executionItemId)
        {
            _progressInfo = progressInfo;
        }

        protected override void Send(ISSEHostReporter reporter)
        {
            String progressInfoXml = GetProgressXml();

            reporter.ExecutionItemRunProgress(ExecutionItemId, progressInfoXml);
        }

        protected override int MinutesToExpiration
        {
            get { return Message.NO_EXPIRATION; }
        }

        public override String ToString()
        {
            return String.Format("Execution Item {0} Progress Message", ExecutionItemId);
        }

        private String GetProgressXml()
        {
            // Built at send time, not at construction, so an override applied before sending
            // changes what is sent.
            object progressInfoObj =_progressInfo.GetExecutionItemProgressClass(ExecutionItemId);
            return Serialize(progressInfoObj); 
        }

        private string Serialize(Object progressInfo)
        {
            string output;
            // Uses the runtime type because the progress class arrives as object; each call builds
            // a new serializer for that type.
            XmlSerializer serializer = new XmlSerializer(progressInfo.GetType());
            using (TextWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, progressInfo);
                writer.Flush();
                output = writer.ToString();
            }
            return output;
        }

        public bool CanBeOverridenWith(IOverrideableMessage message)
        {
            // Matches only progress messages for the same item ID, so started, finished or
            // host-failed messages never override it.
            return (message is ExecutionItemProgressMessage) &&
                   (((ExecutionItemProgressMessage) message).ExecutionItemId == ExecutionItemId);
        }

        public bool OverrideWith(IOverrideableMessage message)
        {
            if (CanBeOverridenWith(message))
            {
                Trace.WriteLine(string.Format("[Messaging] overriding {0} with {1}", this, message));
                _progressInfo = ((ExecutionItemProgressMessage) message)._progressInfo;
                return true;
            }
            return false;
        }
    }
}
