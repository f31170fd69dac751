using System.Collections.Generic;
using IXVEVO.PC.BL.ResourceFolders;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.Tree
{

    /// <summary>
    /// Resources tree
    /// </summary>
    public class ResourcesTreeBL : ResourcesTreeBL<IResource>, IResourcesTreeBL
    {
        /// <summary>
        /// Gets the child entities.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <returns>Child entities</returns>
        protected override IList<IResource> GetChildEntities(int parentId)
        {
            // The folder service is resolved from the registry on every call, so whatever binding
            // is registered at call time is used.
            var resourceFolderBL = BLRegistry.Resolve<IResourceFolderBL>();
            // The general child resources are returned here; monitor profiles and firewall
            // monitors have their own trees.
            return resourceFolderBL.GetChildResources(parentId);
        }

        /// <summary>
        /// Gets the child folders.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <returns>ResourceFolders</returns>
        protected override IList<IResourceFolder> GetChildFolders(int parentId)
        {
            // The folder service is resolved again here, as in GetChildEntities.
            var resourceFolderBL = BLRegistry.Resolve<IResourceFolderBL>();
            // Uses the plain folder listing, unlike the monitor trees, which ask for their own
            // folder kinds.
            return resourceFolderBL.GetChildFolders(parentId);
        }
    }
}
