using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Diagnostics
{
    /// <summary>
    /// Represnet BL diagnostics mediator.
    /// </summary>
    public interface IDiagnosticsMediator : INamedEntity
    {
        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; }

        /// <summary>
        /// Gets a value indicating whether [is over fire wall].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is over fire wall]; otherwise, <c>false</c>.
        /// </value>
        bool IsOverFireWall { get; }

        /// <summary>
        /// Gets the MachineNameIp.
        /// </summary>
        /// <value>
        /// The MachineNameIp.
        /// </value>
        string MachineNameIp { get; }
    }
}
