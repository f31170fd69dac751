namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Contains changed log level.
    /// </summary>
    public interface IChangeLogLevel
    {
        /// <summary>
        /// Gets or sets a log level.
        /// </summary>
        /// <value>
        /// Log level.
        /// </value>
        string LogLevel { get; set; }
    }
}
