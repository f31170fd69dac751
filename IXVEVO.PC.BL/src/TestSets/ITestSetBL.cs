/*
 * Adds two operations to the standard entity, command, versioning and locking operations: a
 * full-path lookup by id that returns IInfo, and a list of all PC test sets.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.TestFolders;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;


namespace IXVEVO.PC.BL.TestSets
{
    public interface ITestSetBL : IEntityBL<ITestSet>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITestSet>
    {
        [Description("Gets all test sets of PC subtype")]
        IInfo GetFullPath(int id);
        IList<ITestSet> GetAllPCTestSets();
    }
}
