/*
 * Pairs one host ID with a task ID and a reservation ID.
 */
namespace IXVEVO.PC.BL.Patches
{
    public interface IInstallPatchResultEntry
    {
        int hostId { get; set; }

        int taskId { get; set; }

        int reservationId { get; set; }
    }
}
