/*
 * Carries the host IDs for a patch install as one string.
 */
namespace IXVEVO.PC.BL.Patches
{
    public interface IInstallPatchData
    {
        string HostIDs { get; set; }
    }
}
