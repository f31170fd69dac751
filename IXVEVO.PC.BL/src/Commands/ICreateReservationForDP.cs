namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Contains information about creating reservation for DP.
    /// </summary>
    public interface ICreateReservationForDP
    {
        /// <summary>
        /// Gets fail reason if creation fails.
        /// </summary>
        /// <value>
        /// Fail reason.
        /// </value>
        string FailReason { get; }

        /// <summary>
        /// Gets created reservation id.
        /// </summary>
        /// <value>
        /// Reservation id.
        /// </value>
        int ReservationId { get; }
    }
}
