using IXVEVO.PC.BL.Api;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// AUT environment configuration business logic.
    /// </summary>
    public interface IAUTEnvironmentConfigurationBL : IEntityBL<IAUTEnvironmentConfiguration>
    {
        /// <summary>
        /// Gets AUT environment configurations by parent AUT environment ID.
        /// </summary>
        /// <param name="parentId">Parent AUT environment ID.</param>
        /// <returns>A list of AUT environment configurations.</returns>
        IEnumerable<IAUTEnvironmentConfiguration> GetByParentID(int parentId);
    }
}
