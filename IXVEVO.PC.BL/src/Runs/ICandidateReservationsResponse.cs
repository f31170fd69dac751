/*
 * Declares the reply to a request for candidate reservations for a test. It says whether a new
 * reservation is possible and lists the candidate reservations with their reasons and statuses. It
 * also gives a numeric success code and the vusers and hosts the run would use.
 */
using System.ComponentModel;

namespace IXVEVO.PC.BL.Runs
{
    public interface ICandidateReservationsResponse
    {
        [Description("true if new reservation can be made")]
        bool IsNewReservationPossible { set; get; }

        [Description("Reasons why reservation is not possible")]
        string ReservationReasons { set; get; }

        /// <summary>
        /// Ids, statuses and reasons each arrive as one string rather than a list, so callers split
        /// them themselves.
        /// </summary>
        [Description("Ids of candidate reservations")]
        string ReservationIds { set; get; }

        [Description("Statuses of candidate reservation ( running, future, closing)")]
        string ReservationStatuses { set; get; }

        /// <summary>
        /// Zero means success, matching SuccessStatuses.Success in the start-run response.
        /// </summary>
        [Description("0 : operation succeed. not 0 means internal failure in performance center")]
        int SuccessStatus { set; get; }

        [Description("number of vusers that would be consumed by the run")]
        int TestDemandVusers { set; get; }

        [Description("number of hosts that would be consumed by the run")]
        int TestDemandHostsNumber { set; get; }

        [Description("names of hosts that would be consumed by the run")]
        string TestDemandHosts { set; get; }
    }
}
