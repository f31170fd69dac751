/*
 * Resource type string for monitors over firewall, identical to
 * MonitorProfileConsts.MOF_RESOURCE_TYPE_VALUE.
 */
namespace IXVEVO.PC.BL.MonitorsOverFirewall
{
    public static class MonitorsOverFirewallConsts
    {
        public const string RESOURCE_TYPE_VALUE = "Monitor Over Firewall";
    }
}
