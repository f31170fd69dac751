/*
 * Adds two lookups by folder id to the standard entity, command, versioning and locking
 * operations: the child folders and the topologies in that folder.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.TopologyFolders
{
    public interface ITopologyFolderBL : IEntityBL<ITopologyFolder>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITopologyFolder>
    {
        IList<ITopologyFolder> GetChildFolders(int id);
        IList<ITopology> GetChildTopologies(int id);
    }
}
