/*
 * Describes the environment spec of a reservation: topology action, parameter value set and
 * runtime state, linked through ReservationId.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.ResourceFolders;


namespace IXVEVO.PC.BL.Reservations
{
    // Enriched interfaces of reservation-env-spec entity
    //
    public interface IReservationEnvSpec : IEntity
    {
        string AdamProgressUrl { get; set; }

        string AppParamSetName { get; set; }

        int AppParamValueSetId { get; set; }

        string AppParamValueSetName { get; set; }

        string ValueSetExists { get; set; }

        string RuntimeMessage { get; set; }

        string RealizedTopologyId { get; set; }

        string RealizedTopologyName { get; set; }

        string RuntimeState { get; set; }

        string RuntimeStatus { get; set; }

        int ReservationId { get; set; }

        /// <summary>
        /// TopologyAction and ValueSetValidity use enums, while ValueSetExists and the runtime
        /// fields stay strings.
        /// </summary>
        TopologyActionEnum TopologyAction { get; set; }

        LoadTestValidityEnum ValueSetValidity { get; set; }

        /// <summary>
        /// VerStamp is a plain int, as on IResource.
        /// </summary>
        int VerStamp { get; set; }
    }
}
