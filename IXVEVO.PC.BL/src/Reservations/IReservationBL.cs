/*
 * Adds reservation actions to the standard operations: DP creation, controller and host
 * replacement, stop, abort, and queries by top count or date range.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Platform.Common;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Reservations
{
    // Enriched interface of base reservation entity BL
    //
    public interface IReservationBL : IEntityBL<IReservation>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IReservation>
    {
        ICreateReservationForDP CreateForDP(IReservationCreationData reservationCreationData);
        void ReplaceController(int id);

        IInfo ReplaceHosts(int id, IReplaceHost replaceHost);

        /// <summary>
        /// The second parameter is an IStop object named preserveAutostart.
        /// </summary>
        void Stop(int id, IStop preserveAutostart);

        int AbortReservation(int id);

        /// <summary>
        /// Takes a puid, a top count and an isMyOnly flag.
        /// </summary>
        IList<IReservation> GetTopReservations(string puid, int top, bool isMyOnly);

        IList<IReservation> GetReservationsByDateRange(DateRange dateRange);
    }
}
