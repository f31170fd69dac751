/*
 * Carries the URL for a host check command, stored in the resource's "urlToPing" field rather than
 * in a backing member.
 */
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Hosts
{
    public class CheckHostData : Resource, BL.Hosts.ICheckHostData
    {
        public string UrlToPing
        {
            get { return this["urlToPing"].ToString(); }
            set { this["urlToPing"] = value; }
        }
    }
}
