/*
 * REST resource of type 'requirement'. It overrides Name only to map it to the 'name' field
 * through FieldName.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Requirements;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Requirements
{
    public class Requirement : NamedResource, IRequirement
    {
        public Requirement()
            : base("requirement")
        {

        }

        [FieldName("name")]
        public override string Name
        {
            get;
            set;
        }


    }
}
