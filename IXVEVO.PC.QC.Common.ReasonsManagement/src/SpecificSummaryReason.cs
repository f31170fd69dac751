/*
 * Abstract base that collects the distinct hosts named by added SpecificReason objects, tags each
 * one with its purpose, and exposes them as one comma-separated string for subclass messages.
 * InitializeSummaryReasonIfNeeded must run before the first update, because the update adds to
 * Hosts without a null check.
 */
using System.Collections;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System.Text;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public abstract class SpecificSummaryReason : SummaryReason
    {
        protected SpecificSummaryReason(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("Hosts")]
        public ArrayList Hosts { get; set; }

        [PropertyLabel("HostsAsString")]
        public string HostsAsString
        {
            get
            {
                return GetConcatenatedString(Hosts);
            }
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
            // Creates the list only when it is missing, so a second call keeps the hosts already
            // collected.
            if (Hosts == null)
            {
                Hosts = new ArrayList();
            }
        }
        
        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            string host = ((SpecificReason)reason).SpecificHost;
            string purpose = ((SpecificReason) reason).Purpose;
            string purposeAsString = string.Empty;
            // Purposes "C+LG" and "C" get a bracketed suffix from Strings, and any other purpose,
            // null included, adds none. For example, host "h1" with purpose "C" becomes "h1"
            // followed by ControllerInBrackets.
            if (purpose == "C+LG")
            {
                purposeAsString = Strings.ControllerPlusLGInBrackets;
            }
            else if (purpose == "C")
            {
                purposeAsString = Strings.ControllerInBrackets;
            }
            string hostEntry = host + purposeAsString;
            // Duplicates are checked on the full entry, so one host with two different purposes
            // gives two entries.
            if (!Hosts.Contains(hostEntry))
            {
                Hosts.Add(hostEntry);
            }
        }

        private static string GetConcatenatedString(IEnumerable items)
        {
            var builder = new StringBuilder();
            var first = true;
            // The first item goes in bare and each later one gets ", " before it, so "h1" and "h2"
            // give "h1, h2", and an empty list gives an empty string.
            foreach (var item in items)
            {
                if (first)
                {
                    builder = builder.Append(item);
                    first = false;
                }
                else
                {
                    builder = builder.AppendFormat(", {0}", item);
                }
            }

            return builder.ToString();
        }
    }
}
