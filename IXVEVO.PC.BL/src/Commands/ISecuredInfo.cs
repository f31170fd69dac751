namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Contains information which is needed to encript when transferred.
    /// </summary>
    public interface ISecuredInfo
    {
        /// <summary>
        /// Gets or sets the secured information.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        string Data { get; set; }
    }
}
