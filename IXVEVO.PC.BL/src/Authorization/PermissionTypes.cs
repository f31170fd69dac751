using System;

namespace IXVEVO.PC.BL.Authorization
{
    /// <summary>
    /// User-friendly permission types
    /// </summary>
    [Flags]
    public enum PermissionTypes
    {
        /// <summary>
        /// Creation permission
        /// </summary>
        CREATE = 1,

        /// <summary>
        /// Edit permission
        /// </summary>
        UPDATE = 2,
        
        /// <summary>
        /// Delete permission
        /// </summary>
        DELETE = 4
    }
}
