/*
 * Describes a project as a named entity; most members are read-only, with nullable ints for state,
 * consumption and the limits.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Projects
{
    // Enriched interfaces of base project entity
    //
    public interface IProject : INamedEntity
    {
        string DiagnosticsServerId { get; }

        string Domain { get; set; }

        /// <summary>
        /// State is an int?, not ProjectState, so comparisons need a cast and must handle null.
        /// </summary>
        int? State { get; }

        string ToolsOptions { get; set; }

        int? TotalConsumption { get; }    

        string UniqueID { get; set; }

        string VugenWorkingMode { get; }

        string HostPoolID { get; }

        int? ConcurrentRuns { get; }

        int? HostsLimit { get; }

        int? VUDSLimit { get; }

        int? VusersLimit { get; }

        string AutPoolID { get; }
    }
}
