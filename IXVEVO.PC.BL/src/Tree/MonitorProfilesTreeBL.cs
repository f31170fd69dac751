using System.Collections.Generic;

namespace IXVEVO.PC.BL.Tree
{

    /// <summary>
    /// Monitors tree
    /// </summary>
    public class MonitorProfilesTreeBL : ResourcesTreeBL<MonitorProfiles.IMonitorProfile>, IMonitorProfilesTreeBL
    {
        /// <summary>
        /// Gets the child monitors.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <returns>
        /// Child monitors
        /// </returns>
        protected override IList<MonitorProfiles.IMonitorProfile> GetChildEntities(int parentId)
        {
            // The folder service is resolved from the registry on every call, so whatever binding
            // is registered at call time is used.
            var resourceFolderBL = BLRegistry.Resolve<ResourceFolders.IResourceFolderBL>();
            // Only monitor profiles under the given folder are returned, not other resource kinds.
            return resourceFolderBL.GetChildMonitors(parentId);
        }


        /// <summary>
        /// Gets the child folders.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>Resource Folders</returns>
        protected override IList<ResourceFolders.IResourceFolder> GetChildFolders(int id)
        {
            // The folder service is resolved again here, as in GetChildEntities.
            var resourceFolderBL = BLRegistry.Resolve<ResourceFolders.IResourceFolderBL>();
            // Only folders meant for monitor profiles are listed, so other resource folders stay
            // out of this tree.
            return resourceFolderBL.GetChildMonitorsFolders(id);
        }
    }
}
