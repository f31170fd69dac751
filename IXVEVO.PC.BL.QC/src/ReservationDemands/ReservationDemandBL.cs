/*
 * Reads the demands of a single reservation. The constructor puts the reservation id into the
 * resource path, so id 42, for example, gives 'reservations/42/reservation-demands'.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.ReservationDemands;
using IXVEVO.PC.Security.SSO;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.QC.ReservationDemands
{
    public class ReservationDemandBL : EntityBL<IReservationDemand, ReservationDemand>, IReservationDemandBL
    {
        public ReservationDemandBL(int reservationId)
            : base(String.Format(DEMANDS_URLET_FORMAT, reservationId))
        { }

        public override IList<IReservationDemand> Get()
        {
            // Appends t= followed by the current Stopwatch timestamp, so each listing call sends a
            // different query value.
            return Get(null, false, "t=" + System.Diagnostics.Stopwatch.GetTimestamp());
        }

        #region Static Members
        private const String DEMANDS_URLET_FORMAT = @"reservations/{0}/reservation-demands";
        #endregion
    }
}
