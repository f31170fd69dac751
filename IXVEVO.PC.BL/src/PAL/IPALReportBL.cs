using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.PAL
{
    // Enriched interface of base PAL report entity BL
    //
    public interface IPALReportBL : IEntityBL<IPALReport>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IPALReport>
    {
        /// <summary>
        /// Takes the report id and gives back the application id it belongs to.
        /// </summary>
        int GetReportApplicationID(int id);
    }
}
