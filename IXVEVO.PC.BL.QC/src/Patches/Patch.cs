/*
 * Describes a patch as a named resource whose name, storage path and description are each bound to
 * a lowercase serialized field through FieldName attributes.
 */
using IXVEVO.PC.BL.Patches;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Patches
{
	public class Patch : NamedResource, IPatch
	{
		public const string PATCH_CATEGORY = "PATCH_CATEGORY";
		public const string PATCH_NAME = "PATCH_NAME";

		public Patch()
			: base("Patch")
		{
		}

		#region INamedEntity Members

		[FieldName("name")]
		public override string Name { get; set; }

		#endregion

				[FieldName("path")]
		public string Path { get; set; }

		[FieldName("description")]
		public string Description { get; set; }

	}
}
