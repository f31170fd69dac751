using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: MonitorsOverFirewall.
    /// </summary>
    public interface IMonitorsOverFirewallTreeBL : ITreeBL
    {
    }
}
