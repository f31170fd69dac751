/*
 * Builds the text of each counted summary of one reason type from its main message, skipping
 * summaries that have none.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    internal partial class ReasonCounter
    {
        /// <summary>
        /// The main message of every counted summary of the given type.
        /// </summary>
        public List<string> GetMainSummaryReasonsByReasonType(ReasonType reasonType)
        {
            var messages = new List<string>();
            foreach (var summaryReason in GetSummaryReasonsByType(reasonType))
            {
                var mainMessage = summaryReason.MainMessage;
                // A summary with a null MainMessage adds nothing, so the list can be shorter than
                // the summaries found.
                if (mainMessage != null)
                    messages.Add(mainMessage.GetMessageFromSummaryReason(summaryReason));
            }
            return messages;
        }
    }
}
