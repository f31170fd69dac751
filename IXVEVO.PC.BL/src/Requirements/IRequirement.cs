using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Requirements
{
    /// <summary>
    /// Requirement.
    /// </summary>
    public interface IRequirement : INamedEntity
    {
    }
}
