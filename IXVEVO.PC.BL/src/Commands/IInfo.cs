namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Contains general information
    /// </summary>
    public interface IInfo
    {
        /// <summary>
        /// Gets or sets general information data.
        /// </summary>
        /// <value>
        /// General information data.
        /// </value>
        string Data { get; set; }
    }
}
