/*
 * Describes project info with read-only members only; ProjectId is an int while ProjectUid is a
 * string.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Projects
{
    // Enriched interfaces of project info entity
    //
    public interface IProjectInfo : INamedEntity
    {
        string Activate { get; }

        string dbType { get; }

        string Type { get; }

        int ProjectId { get; }

        string ProjectUid { get; }
    }
}
