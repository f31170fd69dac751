/*
 * A PAL report folder mapped to REST fields: name, description and parent id. ResourceType always
 * reads "PALReportFolder", while its setter writes the "subtype-id" field.
 */
using IXVEVO.PC.BL.PALFolders;
using IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.PC.BL.QC.Api;

namespace IXVEVO.PC.BL.QC.PALFolders
{
    public class PALReportFolder : NamedResource, IPALReportFolder
    {
        public PALReportFolder() : base("pal-report-folder")
        { }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("parent-id")]
        public int Parent { get; set; }

        public string ResourceType { get { return "PALReportFolder"; } set { this["subtype-id"] = value; } }
    }
}
