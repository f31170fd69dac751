using System.Collections.Generic;
using System.ComponentModel;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.TestSets;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;

namespace IXVEVO.PC.BL.TestSetFolders
{
    /// <summary>
    /// Test-set folder tree access.
    /// </summary>
    public interface ITestSetFolderBL : IEntityBL<ITestSetFolder>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITestSetFolder>
    {
        /// <summary>
        /// Unlike GetChildFolders, this may include folders below the direct children.
        /// </summary>
        IList<ITestSetFolder> GetAllChildFolders(int id);
        /// <summary>
        /// Returns the fsolders of a test folder
        /// </summary>
        /// <param name="id">Id of the folders owner</param>
        /// <returns>List of folders attached to the test folder </returns>
        IList<ITestSetFolder> GetChildFolders(int id);

        /// <summary>
        /// Returns the Test of a test folder
        /// </summary>
        /// <param name="id">Id of the Tests owner</param>
        /// <returns>List of Tests attached to the test folder </returns>
        IList<ITestSet> GetChildTestSets(int id);

        /// <summary>
        /// Returns the folders only of smpecific test folder
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        IList<ITestSetFolder> GetPcTestSetsChildFolders(int id);
        [Description("Gets full path")]
        IInfo GetFullPath(int id);
    }
}
