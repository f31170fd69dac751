/*
 * Standard entity operations for target IPs, plus a lookup of all entries for one project
 * properties ID.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Projects
{
    public interface ITargetIPsBL : IEntityBL<ITargetIPs>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITargetIPs>
    {
        IList<ITargetIPs> GetByProjectPropertiesID(int projectPropertiesID);
    }
}
