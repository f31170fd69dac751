using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Requirements
{
    /// <summary>
    /// Requirements.
    /// </summary>
    public interface IRequirementBL : IEntityBL<IRequirement>
    {
    }
}
