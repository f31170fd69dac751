using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: MonitorProfiles.
    /// </summary>
    public interface IMonitorProfilesTreeBL : ITreeBL
    {
    }
}
