/*
 * Adds topology queries to the standard entity, command, versioning and locking sets. They are a
 * Get that can include the topology data, topology ids related to a test, the topologies across a
 * list of projects, and the latest ones capped at a count.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Topologies
{
    public interface ITopologyBL : IEntityBL<ITopology>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITopology>
    {
        ITopology Get(int id, bool withTopologyData);
        IList<int> GetRelatedTopologyId(int testId);

        IList<ITopology> GetAllSiteTopologies(IList<IProject> projects);
        IList<ITopology> GetTopLatest(int top);
    }
    
}
