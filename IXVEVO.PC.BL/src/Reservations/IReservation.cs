/*
 * Describes a reservation as a named entity: its time window, linked load test, vuser and VUDs
 * counts, allocation state and current run.
 */
using IXVEVO.PC.BL.Api;
using System;

namespace IXVEVO.PC.BL.Reservations
{
    // Enriched interfaces of base reservation entity
    //
    public interface IReservation : INamedEntity
    {
        string LinkedLoadTestAutostart { get; set; }

        int? LinkedLoadTestId { get; set; }

        int? LinkedLoadTestInstanceId { get; set; }

        int? LinkedLoadTestVusers { get; set; }

        /// <summary>
        /// Nullable, so a reservation may have no post-run action set.
        /// </summary>
        PostRunActionEnum? PostRunAction { get; set; }

        DateTime ReservationCreationDate { get; set; }

        DateTime ReservationEndTime { get; set; }

        string ReservationFailReason { get; set; }

        string ReservationModifiedBy { get; set; }

        int ReservationProjectId { get; set; }

        /// <summary>
        /// ReservationOpenStatus is a plain int, with no enum.
        /// </summary>
        int ReservationOpenStatus { get; set; }

        DateTime ReservationStartTime { get; set; }

        int? ReservationTotalVusers { get; set; }

        ReservationTypeEnum ReservationType { get; set; }

        /// <summary>
        /// ReservationVusers is a non-nullable int, while ReservationTotalVusers and the linked
        /// load test counts are nullable.
        /// </summary>
        int ReservationVusers { get; set; }

        string VUDSMode { get; set; }

        int? VUDs { get; set; }

        int? NumberOfHostsAllocated { get; set; }

        int? DurationInMinutes { get; set; }

        /// <summary>
        /// IsAllocated, IsAutoProlong and IsAdHoc are strings, not bools, so callers compare text
        /// values.
        /// </summary>
        string IsAllocated { get; set; }

        string CreatedBy { get; set; }

        string LinkedLoadTestName { get; set; }

        int? CurrentRunId { get; set; }

        string CurrentRunState { get; set; }

        string ProjectUId { get; set; }

        string Description { get; set; }

        string IsAutoProlong { get; set;}

        string IsAdHoc { get; set; }
    }
}
