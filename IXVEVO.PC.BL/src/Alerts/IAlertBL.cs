using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.Alerts
{
    // Enriched interface of base alert entity BL
    //
    public interface IAlertBL : IEntityBL<IAlert>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IAlert>
    {
    }
}
