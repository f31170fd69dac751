/*
 * Provides read-only access to the result of a reservation request.
 */
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.Rest;
using System;
using System.Web;

namespace IXVEVO.PC.BL.QC.Commands
{
    class CreateReservationForDP : Resource, ICreateReservationForDP
    {
        public string FailReason
        {
            get
            {
                // The failure reason is HTML-decoded, and an absent "reason_list" key yields an
                // empty string.
                return this.ContainsKey("reason_list")
                    ? HttpUtility.HtmlDecode(Convert.ToString(this["reason_list"]))
                    : string.Empty;
            }
        }

        public int ReservationId
        {
            get
            {
                // When "reservation_id" is absent, the property returns -1 instead of throwing.
                return this.ContainsKey("reservation_id")
                   ? Convert.ToInt32(this["reservation_id"])
                   : -1;
            }
        }
    }
}
