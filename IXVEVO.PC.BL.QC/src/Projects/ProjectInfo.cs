/*
 * Describes a lab project as a named resource. Its name, activation flag, database type, type,
 * numeric id and unique id are each bound to the serialized field named in its FieldName
 * attribute, and the flag and both types are kept as plain strings.
 */
using System;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Projects
{
	public class ProjectInfo : NamedResource, IProjectInfo
	{
        
		public ProjectInfo()
			: base("ProjectInfo")
		{
		}

		[FieldName("Name")]
		public override string Name { get; set; }

		[FieldName("Activate")]
		public String Activate { get; set; }

		[FieldName("dbType")]
		public String dbType { get; set; }

		[FieldName("Type")]
		public String Type { get; set; }

		[FieldName("ProjectId")]
		public int ProjectId { get; set; }

		[FieldName("ProjectUid")]
		public String ProjectUid { get; set; }

    }


}
