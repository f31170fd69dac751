using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Diagnostics
{
    /// <summary>
    /// Represnet diagnostics server.
    /// </summary>
    public interface IDiagnosticsServer : INamedEntity
    {
        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is SSL enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is SSL enabled; otherwise, <c>false</c>.
        /// </value>
        bool IsSSLEnabled { get; }

        /// <summary>
        /// Gets the MachineNameIp.
        /// </summary>
        /// <value>
        /// The MachineNameIp.
        /// </value>
        string MachineNameIp { get; }

        /// <summary>
        /// Gets the password for the diagnostics server.
        /// </summary>
        /// <value>
        /// The password for the diagnostics server.
        /// </value>
        string Password { get; }

        /// <summary>
        /// Gets the port.
        /// </summary>
        /// <value>
        /// The port.
        /// </value>
        int Port { get; }

        /// <summary>
        /// Gets the username for the diagnostics server.
        /// </summary>
        /// <value>
        /// The username for the diagnostics server.
        /// </value>
        string Username { get; }
    }
}
