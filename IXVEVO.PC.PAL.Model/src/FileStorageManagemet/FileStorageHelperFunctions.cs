/*
 * Builds PAL temporary paths under the product temp directory, which is read once when the class
 * is first used. Per-project paths add the absolute hash codes of the QC domain and project name,
 * then a new GUID.
 */
using System;
using IXVEVO.PC.PAL.Model.FileStorageManagement;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.PAL.Model.FileStorageManagemet
{
    public static class FileStorageHelperFunctions
    {
        #region SnapML file storage management
        private static readonly string _tempStorageRoot = LocalInstallation.GetProductTempDirectoryPath();
        public static string TemporaryStorageRoot { get { return _tempStorageRoot; } }

        public static string GetPalRootTempDirectory()
        {
            // The root is joined with no separator, so it needs a trailing backslash to give a
            // well-formed path.
            return string.Format("{0}TempFiles\\PAL", TemporaryStorageRoot);
        }

        public static string GetPalTempDirectory(IPalFileStorageInfo palFileStorageInfo)
        {
            // Both QC fields must be non-empty; otherwise an ArgumentException with no message is
            // thrown.
            if (string.IsNullOrEmpty(palFileStorageInfo.QCDomain) || string.IsNullOrEmpty(palFileStorageInfo.QCProjectName))
            {
                throw new ArgumentException();
            }
            return string.Format("{0}TempFiles\\PAL\\{1}_{2}\\{3}", TemporaryStorageRoot, Math.Abs(palFileStorageInfo.QCDomain.GetHashCode()), Math.Abs(palFileStorageInfo.QCProjectName.GetHashCode()), Guid.NewGuid());
        }

        public static string GetPalProductionPackageDir(IPalFileStorageInfo palFileStorageInfo)
        {
            // The temp directory holds a fresh GUID, so two calls with the same info give
            // different package directories.
            return String.Format("{0}\\{1}", GetPalTempDirectory(palFileStorageInfo), palFileStorageInfo.Id);
        }
        #endregion
    }
}
