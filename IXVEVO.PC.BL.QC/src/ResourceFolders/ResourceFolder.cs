/*
 * Data object for a resource folder: Name, Description and Parent are bound by FieldName
 * attributes to the "name", "description" and "parent-id" fields, and the constants repeat those
 * names for callers.
 */
using IXVEVO.PC.BL.ResourceFolders;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.ResourceFolders
{
    public class ResourceFolder : QC.Api.NamedResource, IResourceFolder
    {
        public const string PARENT_ID = "parent-id";
        public const string DESCRIPTION = "description";
        public const string NAME = "name";

        /// <summary>
        /// Passes a caller-chosen value to the base instead of the "resource-folder" used by the
        /// parameterless constructor.
        /// </summary>
        public ResourceFolder(string suffix)
            : base(suffix)
        {
        }

        public ResourceFolder()
            : base("resource-folder")
        {
        }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("parent-id")]
        public int Parent { get; set; }
    }
}
