using System.Collections.Generic;
using System.ComponentModel;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.TestFolders
{
    /// <summary>
    /// Test folder tree access; child queries split folders and tests in several ways.
    /// </summary>
    public interface ITestFolderBL : IEntityBL<ITestFolder>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITestFolder>
    {
        /// <summary>
        /// Returns the fsolders of a test folder
        /// </summary>
        /// <param name="id">Id of the folders owner</param>
        /// <returns>List of folders attached to the test folder </returns>
        IList<ITestFolder> GetChildFolders(int id);

        /// <summary>
        /// Returns the Test of a test folder
        /// </summary>
        /// <param name="id">Id of the Tests owner</param>
        /// <returns>List of Tests attached to the test folder </returns>
        IList<ITest> GetChildScripts(int id);

        /// <summary>
        /// Returns the folders only of smpecific test folder
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        IList<ITestFolder> GetChildScriptsFolders(int id);

        /// <summary>
        /// Separate from GetChildFolders and GetChildScriptsFolders; the three child-folder queries
        /// are not interchangeable.
        /// </summary>
        IList<ITestFolder> GetChildTestFolders(int id);

        IList<ITest> GetChildTests(int id);

        /// <summary>
        /// Example path: /Project name/dir1/dir2, starting with the project name.
        /// </summary>
        [Description("Gets the full path of the test folder. The path has the format: /Project name/dir1/dir2")]
        IInfo GetFullPath(int id);
        /// <summary>
        /// Path must start with a slash and follow the /xx/xxx form, or the lookup fails.
        /// </summary>
        [Description("Gets test folder id by full path. Currently the path must be in the format: /xx/xxx !!!!")]
        int GetIdByFullPath(string fullPath);
    }
}
