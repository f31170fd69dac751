/*
 * Shared base for trees whose folders are IResourceFolder: it adds each resource's ResourceType to
 * its item node and loads the root folder by id, leaving the child queries to subclasses.
 */
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.ResourceFolders;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.Tree
{
    public abstract class ResourcesTreeBL<TResource> : TreeBL<IResourceFolder, TResource>, IResourcesTreeBL<TResource>
        where TResource : class, IResource
    {
        #region Protected methods

        protected override void FillItem(TResource entity, Item node)
        {
            base.FillItem(entity, node);
            node.Type = entity.ResourceType;
        }

        protected override IResourceFolder GetRootFolder(int id)
        {
            IResourceFolderBL resourceFolders = BLRegistry.Resolve<IResourceFolderBL>();
            return resourceFolders.Get(id);
        }

        #endregion
    }
}
