/*
 * Models an AUT environment folder record. Name maps to "name" and Parent maps to "parent-id",
 * while ResourceType carries no field-name attribute.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AutEnvironment;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.AutEnvironment
{
    /// <summary>
    /// Implementation class on AUT Enviroment folder type
    /// </summary>
    public class AUTEnvironmentFolder : Api.NamedResource, IAUTEnvironmentFolder
    {
        /// <summary>
        /// Matches the field name bound to Parent below, so a query on this constant filters by
        /// parent.
        /// </summary>
        public const string ParentID = "parent-id";
        public AUTEnvironmentFolder() : base ("aut-environment-folder") { }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("parent-id")]
        public int Parent { get; set; }

        public string ResourceType { get; set; }
    }
}
