namespace IXVEVO.PC.BL.Commands
{
    using Reservations;

    /// <summary>
    /// Represents reservation stop information from the REST.
    /// </summary>
    public interface IStop
    {
        /// <summary>
        /// Gets or sets a value indicating whether [preserve autostart].
        /// </summary>
        /// <value>
        /// <c>true</c> if [preserve autostart]; otherwise, <c>false</c>.
        /// </value>
        bool PreserveAutostart { get; set; }

        /// <summary>
        /// Gets or sets a value indicating PostRunTimeSlotAction
        /// </summary>
        /// <value>
        /// <see cref="PostRunTimeSlotActionsEnum"/> value.
        /// </value>
        PostRunTimeSlotActionsEnum? PostRunTimeSlotAction { get; set; }
    }
}
