/*
 * Holds the outcome of a host replacement: host id lists that failed and that succeeded, plus a
 * status-change flag.
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.Rest;
using System;
using System.Web;

namespace IXVEVO.PC.BL.QC.Commands
{
    public class ReplaceHost : Resource, IReplaceHost
    {
        public string FailedHostIds
        {
            // Only reads are HTML-decoded, and the setter stores the raw value. A stored "&amp;"
            // therefore reads back as "&".
            get { return HttpUtility.HtmlDecode(Convert.ToString(this["FailedHostIds"])); }
            set { this["FailedHostIds"] = value; }
        }

        public string OkHostIds
        {
            get { return HttpUtility.HtmlDecode(Convert.ToString(this["OkHostIds"])); }
            set { this["OkHostIds"] = value; }
        }

        public bool ChangeHostStatus
        {
            get { return Convert.ToBoolean(this["ChangeHostStatus"]); }
            set { this["ChangeHostStatus"] = value; }
        }
    }
}
