using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Resources
{
    /// <summary>
    /// Entities of the resources collection, told apart by subtype.
    /// </summary>
    public interface IResourceBL<TResource> : IEntityBL<TResource> where TResource : IResource
    {
    }
}
