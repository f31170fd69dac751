namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Contains information about diagnostics info.
    /// </summary>
    public interface IDiagnosticsInfo : IInfo
    {
        /// <summary>
        /// Gets or sets a value whether mediator validation needed.
        /// </summary>
        /// <value>
        /// Mediator validation needed.
        /// </value>
        bool NeedsMediatorValidation { get; set; }

        /// <summary>
        /// Gets or sets a value whether server validation needed.
        /// </summary>
        /// <value>
        /// Server validation needed.
        /// </value>
        bool NeedsServerValidation { get; set; }
    }
}
