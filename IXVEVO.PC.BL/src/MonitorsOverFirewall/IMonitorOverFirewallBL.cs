using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Resources;

namespace IXVEVO.PC.BL.MonitorsOverFirewall
{
    /// <summary>
    /// Monitors over firewall (resources of that subtype).
    /// </summary>
    public interface IMonitorOverFirewallBL : IResourceBL<IMonitorOverFirewall>
    {
    }
}
