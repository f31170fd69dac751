/*
 * Describes a repository item's path, root folder and cache state; Delete removes the root folder
 * and everything under it, but only for an uncached item that has a root.
 */
using System.IO;

namespace IXVEVO.PC.BL.Repository
{
    public class RepositoryItemInfo
    {
        public bool IsCached { get; set; }
        public string Path { get; set; }
        public string RootPath { get; set; }

        public void Delete()
        {
            if (RootPath != null && !IsCached)
            {
                Directory.Delete(RootPath,true);
            }
        }
    }
}
