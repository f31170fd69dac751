/*
 * Contract for a stored item's numeric Id, QCDomain and QCProjectName.
 */
using IXVEVO.PC.PAL.Model.Data;

namespace IXVEVO.PC.PAL.Model.FileStorageManagement
{
    public interface IPalFileStorageInfo
    {
        int Id { get; set; }

        string QCDomain { get; set; }
        string QCProjectName { get; set; }
    }
}
