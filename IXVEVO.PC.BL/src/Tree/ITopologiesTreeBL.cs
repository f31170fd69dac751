using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: Topologies.
    /// </summary>
    public interface ITopologiesTreeBL : ITreeBL
    {
    }
}
