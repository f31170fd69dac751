/*
 * Declares a hierarchical, subtyped folder of topologies whose Description can be read but not set
 * through this interface.
 */
using System.ComponentModel;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Topologies;

namespace IXVEVO.PC.BL.TopologyFolders
{
    public interface ITopologyFolder : IHierarchicalEntity, ISubTypeEntity
    {

        [Description("Description info")]
        string Description
        {
            get;
        }
    }
}
