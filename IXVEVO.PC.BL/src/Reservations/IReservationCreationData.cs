/*
 * Input for creating a reservation; its fields mirror the parameters of
 * IReservationFacadeBL.CreateReservationForDP.
 */
namespace IXVEVO.PC.BL.Reservations
{
    public interface IReservationCreationData
    {
        int Duration { get; set; }

        string HostRuntimeState { get; set; }

        int NumOfHosts { get; set; }

        string Operation { get; set; }

        int RunId { get; set; }

        string UserName { get; set; }
    }
}
