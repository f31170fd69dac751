/*
 * Adds SplitReservations to the standard entity, command, versioning and locking operations; it
 * takes an ISplitReservations with XML inputs and returns a string.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;

namespace IXVEVO.PC.BL.SplitReservations
{
    public interface ISplitReservationsBL : IEntityBL<ISplitReservations>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ISplitReservations>
    {
        string SplitReservations(ISplitReservations split);
    }
}
