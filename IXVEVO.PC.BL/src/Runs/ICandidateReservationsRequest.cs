/*
 * Request fields for finding candidate reservations: duration, test, and VUDS mode with its
 * amount.
 */
namespace IXVEVO.PC.BL.Runs
{
    public interface ICandidateReservationsRequest
    {
        int DurationInMinutes { get; set; }

        bool VUDSMode { get; set; }

        int TestId { get; set; }

        int VUDsAmount { get; set; }
    }
}
