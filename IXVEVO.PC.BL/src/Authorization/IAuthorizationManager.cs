using System.Dynamic;

namespace IXVEVO.PC.BL.Authorization
{
    /// <summary>
    /// Authorization Manager
    /// </summary>
    public interface IAuthorizationManager
    {

        /// <summary>
        /// Determine if user has a given Access permission
        /// </summary>
        /// <param name="entityName">Entity name</param>
        /// <param name="actionName">Action name</param>
        /// <returns><c>true</c> if user has permission otherwise <c>false</c></returns>
        bool IsActionAllowed(string entityName,string actionName);

        /// <summary>
        /// Determine if user has a given Access permission on the current entity
        /// </summary>
        /// <param name="actionName">Action name</param>
        /// <returns><c>true</c> if user has permission otherwise <c>false</c></returns>
        bool IsActionAllowed(string actionName);

        /// <summary>
        /// Determines if action is allowed where the required permission is a combination of editing permissions
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="permissionFlags">The permission flags.</param>
        bool IsAuthorized(string entityName, PermissionTypes? permissionFlags);
    }
}
