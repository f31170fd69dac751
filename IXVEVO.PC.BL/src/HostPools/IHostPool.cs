using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.HostPools
{
    /// <summary>
    /// Represents host pool resource.
    /// </summary>
    public interface IHostPool : INamedEntity
    {
        /// <summary>
        /// Gets or sets the host pool description.
        /// </summary>
        /// <value>
        /// The host pool description.
        /// </value>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Hosts assigned to the pool, held as a single string.
        /// </summary>
        string AssignedHosts
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only counts derived from the assigned hosts. A host with both roles may be counted
        /// in more than one of these, so they need not add up to MachinesAmount.
        /// </summary>
        int MachinesAmount { get; }
        int ControllersAmount { get; }
        int LoadGeneratorsAmount { get; }
        int DataProcessorsAmount { get; }
        int ControllerAndLoadGeneratorsAmount { get; }
    }   
}
