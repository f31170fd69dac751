using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// Business logic for AUTEnvironment.
    /// Provides methods to manipulate AUTEnvironment entity.
    /// </summary>
    public class AUTEnvironmentBL : EntityBL<IAUTEnvironment, AUTEnvironment>, IAUTEnvironmentBL
    {
        /// <summary>
        /// AUTEnvironmentBL constructor.
        /// </summary>
        public AUTEnvironmentBL() : base("aut-environments") { }
        #region implement IAUTEnvironmentBL methods

        /// <summary>
        /// Gets the IAUTEnvironment entities by parent id.
        /// </summary>
        /// <param name="parentId">The parent id</param>
        /// <returns>The collection of  entities.</returns>
        public IEnumerable<IAUTEnvironment> GetByParentId(int parentId)
        {
            // The parent id key comes from the base class. AUTEnvironmentConfigurationBL filters
            // on its own key instead.
            NameValueCollection query = new NameValueCollection { { PARENT_ID, parentId.ToString() }};
            Filter filter = new Filter { Query = query };
      
            // The call returns the environments that sit directly under the given folder id.
            return this.Get(filter, false, "");
        }

        #endregion
    }
}
