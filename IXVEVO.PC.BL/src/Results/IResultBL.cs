/*
 * Adds result lookups by run and name, plus three download forms: to a local path, as a zip, and
 * into a given Stream.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.PC.BL.Results
{
    // Enriched interface of base result entity BL
    //
    public interface IResultBL : IEntityBL<IResult>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IResult>
    {
        IList<IResult> GetRunResults(int runId);

        IList<IResult> GetResultByName(int runId, string resultName);

        int DownloadResultFile(int id, string remotePath, string localPath);
        /// <summary>
        /// logicalStorage defaults to true when left out.
        /// </summary>
        int DownloadStorageAsZip(int id, string localPath, bool logicalStorage = true);
        void DownloadFileFromStorage(int id, string remotePath, Stream stream);
    }
}
