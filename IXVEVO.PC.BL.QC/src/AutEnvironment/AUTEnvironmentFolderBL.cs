using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// Business logic for AUTEnvironmentFolder.
    /// Provides methods to manipulate AUTEnvironmentFolder entity.
    /// </summary>
    public class AUTEnvironmentFolderBL : EntityBL<IAUTEnvironmentFolder, AUTEnvironmentFolder>, IAUTEnvironmentFolderBL
    {
        /// <summary>
        /// AUTEnvironmentFolderBL constructor.
        /// </summary>
        public AUTEnvironmentFolderBL() : base("aut-environment-folders") { }

        #region implement IAUTEnvironmentFolderBL methods

        /// <summary>
        /// Gets the child folder nodes of the given parent.
        /// </summary>
        /// <param name="parentId">The parent id</param>
        /// <returns>The collection of child folder nodes.</returns>
        public IEnumerable<IAUTEnviromentFolderNode> GetChildren(int parentId)
        {
            // The call goes to the base generic helper with the folder entity types.
            return this.GetChildren<IAUTEnvironmentFolder, AUTEnvironmentFolder>(parentId);
        }

        #endregion
    }
}
