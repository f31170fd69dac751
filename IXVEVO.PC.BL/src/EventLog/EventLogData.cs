using System.Collections.Generic;

namespace IXVEVO.PC.BL.EventLog
{
    /// <summary>
    /// Parameter lists for the action, context and description parts of an event log entry, plus
    /// the template name.
    /// </summary>
    public class EventLogData
    {
        /// <summary>
        /// The lists start empty rather than null so callers can add to them straight away.
        /// </summary>
        public EventLogData()
        {
            ActionParams = new List<string>();
            ContextParams = new List<string>();
            DescriptionParams = new List<string>();
        }
        /// <summary>
        /// The Action Section
        /// </summary>
        public IList<string> ActionParams { get; set; }
        /// <summary>
        /// The Context Section
        /// </summary>
        public IList<string> ContextParams { get; set; }
        /// <summary>
        /// The Description section
        /// </summary>
        public IList<string> DescriptionParams { get; set; }
        /// <summary>
        /// The name of the template the log is connected to
        /// </summary>
        public string TemplateName { get; set; }
    }
}
