using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.ReservationDemands;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;
using System.Resources;

namespace IXVEVO.PC.BL.QC.ReservationDemands
{
    /// <summary>
    /// Host demand of one reservation. parent-id carries the reservation id. FailReason and
    /// AllocatedHosts are marked ReadOnlyProperty, unlike the other fields.
    /// </summary>
    public class ReservationDemand : IdResource, IReservationDemand
    {
        /// <summary>
        /// The resource name is reservation-demand. The collection path comes from
        /// ReservationDemandBL and includes the reservation id.
        /// </summary>
        public ReservationDemand()
            : base("reservation-demand")
        {
        }

        /// <summary>
        /// Requested amount of hosts for the demand.
        /// </summary>
        [FieldName("demanded-amount")]
        public int Amount { get; set; }

        /// <summary>
        /// Tests scenario file name for which the demand was requested
        /// </summary>
        [FieldName("context")]
        public string Context { get; set; }

        /// <summary>
        /// Represent the last message of the caller related to the demand situation. Example: last allocation failure message.
        /// </summary>
        [ReadOnlyProperty]
        [FieldName("fail-reason")]
        public string FailReason { get; set; }

        /// <summary>
        /// Host ids allocated for this demand
        /// </summary>
        [FieldName("allocated-hosts")]
        [ReadOnlyProperty]
        public string AllocatedHosts { get; set; }

        /// <summary>
        /// Demand reservation type
        /// </summary>
        [FieldName("type")]
        public Int32 ResrevationDemandType { get; set; }

        /// <summary>
        /// Description of the test
        /// </summary>
        [FieldName("purpose")]
        public String Purpose { get; set; }

        /// <summary>
        /// Filter string to apply for the demand
        /// </summary>
        [FieldName("filterstring")]
        public String FilterString { get; set; }

        /// <summary>
        /// Demand source
        /// </summary>
        [FieldName("source")]
        public Int32 Source { get; set; }

        /// <summary>
        /// The reservation id to which this demand belongs
        /// </summary>
        [FieldName("parent-id")]
        public Int32 ReservationId { get; set; }

        /// <summary>
        /// Feasible amount of hosts for the demand. Less or equal to demanded amount.
        /// </summary>
        [FieldName("feasible-amount")]
        public Int32 FeasibleAmount { get; set; }
    }
}
