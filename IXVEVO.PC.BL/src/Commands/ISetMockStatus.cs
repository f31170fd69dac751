namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Represents set mock status information from the REST.
    /// </summary>
    public interface ISetMockStatus
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ISetMockStatus"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        bool Enabled { get; set; }
    }
}
