/*
 * Resource type strings for monitor profiles; MOF_RESOURCE_TYPE_VALUE holds the same text as
 * MonitorsOverFirewallConsts.RESOURCE_TYPE_VALUE.
 */
namespace IXVEVO.PC.BL.MonitorProfiles
{
    public static class MonitorProfileConsts
    {
        public const string RESOURCE_TYPE_VALUE = "Monitor Profile";

        public const string MOF_RESOURCE_TYPE_VALUE = "Monitor Over Firewall";
    }
}
