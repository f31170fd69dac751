using System.Collections.Generic;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.BL.Tree.Model;
using IXVEVO.PC.BL.TopologyFolders;

namespace IXVEVO.PC.BL.Tree
{
    /// <summary>
    /// Topologies tree.
    /// </summary>
    public class TopologiesTreeBL : TreeBL<ITopologyFolder,ITopology>, ITopologiesTreeBL
    {
        /// <summary>
        /// Fills the "Type" property.
        /// </summary>
        /// <param name="entity">Topology entity.</param>
        /// <param name="node">Topology node.</param>
        protected override void FillItem(ITopology entity, Item node)
        {
            // The base fill runs first, so the Type set here replaces any Type the base assigned.
            base.FillItem(entity, node);
            node.Type = entity.ResourceType;
        }

        /// <summary>
        /// Returns a list of child folders.
        /// </summary>
        /// <param name="parentId">Parent folder ID.</param>        
        /// <returns>A list of child folders.</returns>
        protected override IList<ITopologyFolder> GetChildFolders(int parentId)
        {
            var topologyFolderBL = BLRegistry.Resolve<ITopologyFolderBL>();
            // The folder service is resolved from the registry on every call.
            return topologyFolderBL.GetChildFolders(parentId);
        }

        /// <summary>
        /// Returns a list of child entities.
        /// </summary>
        /// <param name="parentId">Parent folder ID.</param>        
        /// <returns>A list of child topologies.</returns>
        protected override IList<ITopology> GetChildEntities(int parentId)
        {
            var topologyFolderBL = BLRegistry.Resolve<ITopologyFolderBL>();
            // Only topologies under the given folder are returned.
            return topologyFolderBL.GetChildTopologies(parentId);
        }

        /// <summary>
        /// The root is loaded by id from the topology folder service, unlike the test sets tree,
        /// which builds its root locally.
        /// </summary>
        protected override ITopologyFolder GetRootFolder(int id)
        {
            var topologyFolderBL = BLRegistry.Resolve<ITopologyFolderBL>();
            return topologyFolderBL.Get(id);
        }        
    }
}
