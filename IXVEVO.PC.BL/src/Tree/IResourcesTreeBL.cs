using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree: Resources.
    /// </summary>
    public interface IResourcesTreeBL : ITreeBL
    {
    }
}
