/*
 * Standard env spec operations, plus a batch lookup that takes a list of reservation IDs and
 * returns their env specs together.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Resources;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Reservations
{
    // Enriched interface of base ReservationEnvSpec entity BL
    //
    public interface IReservationEnvSpecBL : IEntityBL<IReservationEnvSpec>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IReservationEnvSpec>
    {
        IList<IReservationEnvSpec> GetReservationEnvSpec(IList<int> reservationIds);
    }
}
