/*
 * Lists the contents of a topology folder using the entity base's child lookups, under the
 * collection name "topology-folders".
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using System.Collections.Generic;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.TopologyFolders
{
    public class TopologyFolderBL : EntityBL<BL.TopologyFolders.ITopologyFolder, TopologyFolder>, BL.TopologyFolders.ITopologyFolderBL
    {
        public TopologyFolderBL()
            : base("topology-folders")
        { }

        public IList<BL.TopologyFolders.ITopologyFolder> GetChildFolders(int id)
        {
            return GetChildren<BL.TopologyFolders.ITopologyFolder, TopologyFolder>(id, null);
        }

        /// <summary>
        /// Passes TopologyBL's collection name so that topologies, not subfolders, are fetched as
        /// children; the folder lookup above leaves that argument out.
        /// </summary>
        public IList<BL.Topologies.ITopology> GetChildTopologies(int id)
        {
            return GetChildren<BL.Topologies.ITopology, Topologies.Topology>(id, Topologies.TopologyBL.TOPOLOGIES_TYPE, null);
        }
    }
}
