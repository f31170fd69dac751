using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Folder tree of resources of type TResource.
    /// </summary>
    public interface IResourcesTreeBL<TResource> : ITreeBL
    {
    }
}
