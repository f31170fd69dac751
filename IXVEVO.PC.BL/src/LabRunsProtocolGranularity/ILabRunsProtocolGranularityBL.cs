/*
 * Adds one lookup to the entity business logic. It returns a single granularity record for a given
 * project PUID, run id and protocol type.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.LabRunsProtocolGranularity
{
    public interface ILabRunsProtocolGranularityBL :
        IEntityBL<ILabRunsProtocolGranularity>,
        ICommandBL,
        IVersionedEntityBL,
        ILockableEntityBL<ILabRunsProtocolGranularity>
    {
        ILabRunsProtocolGranularity Get(string puid, int runId, string protocolType);
    }
}
