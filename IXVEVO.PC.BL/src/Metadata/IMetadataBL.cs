using System.Collections.Generic;

namespace IXVEVO.PC.BL.Metadata
{
    /// <summary>
    /// Represents a metadata business. Metadata entities describe entities.
    /// </summary>
    public interface IMetadataBL
    {
        /// <summary>
        /// Gets entity field.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <param name="fieldName">The field name.</param>
        /// <returns>Empty if entity doesn't exist.</returns>
        Field GetField(string entityName, string fieldName);

        /// <summary>
        /// Gets entity fields.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <returns>Empty if entity doesn't exist.</returns>
        Fields GetFields(string entityName);
        
        /// <summary>
        /// Gets entity capabilities.
        /// </summary>
        /// <param name="entityName">The entity name.</param>
        /// <returns>Empty if entity doesn't exist.</returns>
        Capabilities GetCapabilities(string entityName);

        /// <summary>
        /// Gets the List from the bank
        /// </summary>
        /// <param name="id">Id number of the list</param>
        /// <returns>ListData object containing the list data</returns>
        ListData GetList(int id);

        /// <summary>
        /// Gets entity permissions.
        /// </summary>
        /// <param name="entityName">Name of the entity.</param>
        /// <returns>Empty if the entity doesn't exist.</returns>
        Permissions GetPermissions(string entityName);

        /// <summary>
        /// Gets all extensions.
        /// </summary>
        IList<Extension> GetExtensions();        
    }
}
