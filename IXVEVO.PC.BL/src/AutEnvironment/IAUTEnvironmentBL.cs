using IXVEVO.PC.BL.Api;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// AUT environment business logic.
    /// </summary>
    public interface       IAUTEnvironmentBL : IEntityBL<IAUTEnvironment>
    {
        /// <summary>
        /// Gets AUT environments by parent folder ID.
        /// </summary>
        /// <param name="parentId">Parent folder ID.</param>
        /// <returns>A list of AUT environments.</returns>
        IEnumerable<IAUTEnvironment> GetByParentId(int parentId);                
    }
}
