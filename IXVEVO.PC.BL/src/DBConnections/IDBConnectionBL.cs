using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.DBConnections
{
    /// <summary>
    /// Represents DB connection business logic.
    /// </summary>
    public interface IDBConnectionBL :
        ICommandBL
    {
        /// <summary>
        /// Gets the parameters.
        /// </summary>
        /// <returns>
        /// List of parameters.
        /// </returns>
        NameValueCollection GetParameters(bool labProject);
    }
}
