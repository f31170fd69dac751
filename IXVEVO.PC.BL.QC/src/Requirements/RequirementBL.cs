/*
 * Requirement entity access over the 'requirements' resource, with all behaviour inherited from
 * EntityBL.
 */
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Requirements;

namespace IXVEVO.PC.BL.QC.Requirements
{
    public class RequirementBL : EntityBL<IRequirement, Requirement>, IRequirementBL
    {
        public RequirementBL():base("requirements")
        {}
    }
}
