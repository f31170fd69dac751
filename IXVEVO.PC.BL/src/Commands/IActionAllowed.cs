namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Contains the action name and has_permission
    /// </summary>
    public interface IActionAllowed
    {
        /// <summary>
        /// Gets or sets the name of the action.
        /// </summary>
        /// <value>
        /// The name of the action.
        /// </value>
        string ActionName { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance has permission.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has permission; otherwise, <c>false</c>.
        /// </value>
        bool HasPermission { get; set; }
    }
}
