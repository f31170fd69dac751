/*
 * Holds the entries returned by a patch install, each naming a host, task and reservation.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Patches
{
    public interface IInstallPatchResult
    {
        IList<IInstallPatchResultEntry> Entries { get; set; }
    }
}
