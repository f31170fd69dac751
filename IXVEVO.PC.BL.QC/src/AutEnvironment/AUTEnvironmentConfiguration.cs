/*
 * Models an AUT environment configuration record. Name maps to "name", Parent maps to
 * "app-param-set-id" and AutId maps to "adam-app-id", while ResourceType carries no field-name
 * attribute.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// Implementation class on AUT Enviroment Configuration parameter model
    /// </summary>
    public class AUTEnvironmentConfiguration : Api.NamedResource, IAUTEnvironmentConfiguration
    {
        /// <summary>
        /// Holds the same string as Parent's field name, so code that filters by parent can use
        /// this constant instead of repeating the literal.
        /// </summary>
        public const string ParentID = "app-param-set-id";
        public AUTEnvironmentConfiguration() : base ("aut-environment-configuration") { }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("app-param-set-id")]
        public int Parent { get; set; }

        public string ResourceType { get; set; }

        [FieldName("adam-app-id")]
        public string AutId { get; set; }
    }
}
