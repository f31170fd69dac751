using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.ReservationDemands
{
    /// <summary>
    /// Demands of one reservation.
    /// </summary>
    public interface IReservationDemandBL : IEntityBL<IReservationDemand>
    {
    }
}
