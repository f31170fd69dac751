/*
 * Models an AUT environment record for the REST serialization layer. Name maps to "name" and
 * Parent maps to "parent-id", while ResourceType carries no field-name attribute.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// Implementation class on AUT Enviroment parameter model
    /// </summary>
    public class AUTEnvironment : Api.NamedResource, IAUTEnvironment
    {
        /// <summary>
        /// Passes "AppParamSet" to the base class as this resource's type name.
        /// </summary>
        public AUTEnvironment() : base ("AppParamSet") { }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("parent-id")]
        public int Parent { get; set; }

        public string ResourceType { get; set; }
    }
}
