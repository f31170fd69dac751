using System.Collections.Generic;

namespace IXVEVO.PC.BL.Tree
{

    /// <summary>
    /// Monitors tree
    /// </summary>
    public class MonitorsOverFirewallTreeBL : ResourcesTreeBL<MonitorsOverFirewall.IMonitorOverFirewall>, IMonitorsOverFirewallTreeBL
    {
        /// <summary>
        /// Gets the child monitors.
        /// </summary>
        /// <param name="parentId">The parent id.</param>
        /// <returns>
        /// Child monitors
        /// </returns>
        protected override IList<MonitorsOverFirewall.IMonitorOverFirewall> GetChildEntities(int parentId)
        {
            // The folder service is resolved from the registry on every call, so whatever binding
            // is registered at call time is used.
            var resourceFolderBL = BLRegistry.Resolve<ResourceFolders.IResourceFolderBL>();
            // Only monitors over firewall under the given folder are returned, not other resource
            // kinds.
            return resourceFolderBL.GetChildMonitorsOverFirewall(parentId);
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
            // Only folders meant for monitors over firewall are listed, so other resource folders
            // stay out of this tree.
            return resourceFolderBL.GetChildMonitorsOverFirewallFolders(id);
        }
    }
}
