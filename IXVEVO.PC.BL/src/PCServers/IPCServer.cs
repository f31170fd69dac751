/*
 * Describes a PC server as a named entity with its connection details, credentials, SisEnabled and
 * State enums, and the results of four checks.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.PCServers
{
    // Enriched interfaces of base PC server entity
    //
    public interface IPCServer : INamedEntity
    {
        string Description { get; set; }

        /// <summary>
        /// Domain, InstalledComponents, Purpose, SisGroup and the four check results have getters
        /// only, so callers can read but not set them.
        /// </summary>
        string Domain { get; }

        string InstalledComponents { get; }

        string Password { get; set; }

        string Purpose { get; }

        SisMonitoring SisEnabled { get; set; }

        string SisGroup { get; }

        /// <summary>
        /// State uses PCServerState, while Status is free text.
        /// </summary>
        PCServerState State { get; set; }

        string Status { get; set; }

        string Url { get; set; }

        string External_Url { get; set; }

        string UserName { get; set; }

        string InstallationCheck { get; }

        string PerformanceCheck { get; }

        string ConfigurationCheck { get; }

        string ConnectionCheck { get; }
    }
}
