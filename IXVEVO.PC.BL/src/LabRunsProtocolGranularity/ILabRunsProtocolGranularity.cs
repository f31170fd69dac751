using System.Linq;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.LabRunsProtocolGranularity
{
    /// <summary>
    /// Represents the lab run record from the system.
    /// </summary>
    public interface ILabRunsProtocolGranularity : IEntity
    {
        /// <summary>
        /// Project UID
        /// </summary>
        string ProjectUID
        {
            // Together with RunID and ProtocolType this forms the key used by the Get lookup.
            get;
            set;
        }

        /// <summary>
        /// Run ID
        /// </summary>
        int? RunID
        {
            get;
            set;
        }

        /// <summary>
        /// Protocol type
        /// </summary>
        string ProtocolType
        {
            get;
            set;
        }

        /// <summary>
        /// VUsers Avg
        /// </summary>
        int? ProtocolVUsersAvg
        {
            // Per-protocol virtual-user statistics; each is nullable and may be missing.
            get;
            set;
        }

        /// <summary>
        /// VUsers Max
        /// </summary>
        int? ProtocolVUsersMax
        {
            get;
            set;
        }

        /// <summary>
        /// Scirpt count
        /// </summary>
        int? ScriptCount
        {
            get;
            set;
        }
    }
}
