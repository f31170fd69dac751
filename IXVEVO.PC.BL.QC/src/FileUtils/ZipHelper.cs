using System.IO;
using System.IO.Compression;

namespace IXVEVO.PC.FileUtils
{
    /// <summary>
    /// Packs a directory into a zip file and unpacks a zip file into a directory.
    /// </summary>
    public class ZipHelper
    {
        /// <summary>
        /// Extracts every entry of the zip under the target directory, which is created when
        /// missing; existing files are overwritten.
        /// </summary>
        public void UnZipDirectory(string zipFile, string targetDirectory)
        {
            Directory.CreateDirectory(targetDirectory);
            using (ZipArchive archive = ZipFile.OpenRead(zipFile))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string path = Path.Combine(targetDirectory, entry.FullName.Replace('\\', '/'));
                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    entry.ExtractToFile(path, true);
                }
            }
        }

        /// <summary>
        /// Zips the content of the directory (not the directory itself) into the given file.
        /// </summary>
        public void ZipDirectory(string sourceDirectory, string zipFile)
        {
            if (File.Exists(zipFile))
            {
                File.Delete(zipFile);
            }
            ZipFile.CreateFromDirectory(sourceDirectory, zipFile);
        }
    }
}
