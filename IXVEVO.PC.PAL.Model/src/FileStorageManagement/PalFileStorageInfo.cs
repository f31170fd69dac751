/*
 * Carries the id, QC domain and QC project name from which the PAL temporary storage paths are
 * built.
 */
namespace IXVEVO.PC.PAL.Model.FileStorageManagement
{
    public class PalFileStorageInfo : IPalFileStorageInfo
    {
        #region IPalFileStorageInfo Members
        public int Id { get; set; }

        public string QCDomain { get; set; }

        public string QCProjectName { get; set; }
        #endregion
    }
}
