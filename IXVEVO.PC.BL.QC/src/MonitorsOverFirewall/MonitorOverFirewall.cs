/*
 * Maps a monitor-over-firewall resource, a generic resource with key, listener id, folder name and
 * parent id fields. MonitorOverFirewallBL declares no members, so all its operations come from
 * ResourceBL. MonitorProfileBL.GetHeaders also matches this resource's subtype text.
 */
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.MonitorsOverFirewall
{
    public class MonitorOverFirewall : Resources.Resource, IMonitorOverFirewall
    {
        public const string FIELD_KEY = "pc-mofw-key";
        public const string FIELD_MIL_ID = "pc-mofw-mil-id";
        public const string FIELD_FOLDER_NAME = "folder-name";

        public static string RESOURCE_TYPE_VALUE
        {
            get { return "Monitor Over Firewall"; }
        }

        public MonitorOverFirewall() : base("resource")
        {
        }

        /// <summary>
        /// Returns the same text as RESOURCE_TYPE_VALUE, so the two names can be used
        /// interchangeably.
        /// </summary>
        public static string ResourceTypeValue
        {
            get { return RESOURCE_TYPE_VALUE; }
        }

        [FieldName(FIELD_KEY)]
        public string Key { get; set; }

        [FieldName(FIELD_MIL_ID)]
        public int MIListenerId { get; set; }

        [FieldName(FIELD_FOLDER_NAME)]
        public string FolderName { get; set; }

        [FieldName("parent-id")]
        public int Parent { get; set; }
    }

    public class MonitorOverFirewallBL : Resources.ResourceBL<IMonitorOverFirewall, MonitorOverFirewall>, IMonitorOverFirewallBL
    {
    }
}
