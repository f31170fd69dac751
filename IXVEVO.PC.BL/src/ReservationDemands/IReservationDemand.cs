/*
 * Describes one demand within a reservation: amount, filter, purpose, fail reason and feasible
 * amount; the demand type is a plain int, while ReservationDemandTypeEnum has values 0 to 2.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.ReservationDemands
{
    public interface IReservationDemand : IEntity
    {
        string AllocatedHosts { get; set; }

        int Amount { get; set; }

        string Context { get; set; }

        string FailReason { get; set; }

        string FilterString { get; set; }

        string Purpose { get; set; }

        int ReservationId { get; set; }

        int ResrevationDemandType { get; set; }

        int Source { get; set; }

        int FeasibleAmount { get; set; }
    }
}
