using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// Business logic for AUTEnvironmentConfiguration.
    /// Provides methods to manipulate AUTEnvironmentConfiguration entity.
    /// </summary>
    public class AUTEnvironmentConfigurationBL : EntityBL<IAUTEnvironmentConfiguration, AUTEnvironmentConfiguration>, IAUTEnvironmentConfigurationBL
    {
        /// <summary>
        /// AUTEnvironmentConfigurationBL constructor.
        /// </summary>
        public AUTEnvironmentConfigurationBL() : base("aut-environment-configurations") { }
        #region implement IAUTEnvironmentConfigurationBL methods

        /// <summary>
        /// Gets the IAUTEnvironmentConfiguration entities by parent id.
        /// </summary>
        /// <param name="parentId">The parent id</param>
        /// <returns>The collection of  entities.</returns>
        public IEnumerable<IAUTEnvironmentConfiguration> GetByParentID(int parentId)
        {
            // The configurations of an environment are matched by the app-param-set-id field,
            // which is given the environment id.
            NameValueCollection query = new NameValueCollection { { "app-param-set-id", parentId.ToString() } };
            Filter filter = new Filter { Query = query };
            return this.Get(filter, false, "");
        }
        #endregion

    }
}
