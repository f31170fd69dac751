using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.ResourceFolders
{
    // Enriched interfaces of base resource folder entity
    //
    public interface IResourceFolder : IHierarchicalEntity
    {
        /// <summary>
        /// Folder nesting comes from IHierarchicalEntity; only Description is added.
        /// </summary>
        string Description { get; set; }      
    }
}
