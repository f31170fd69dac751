/*
 * Stores a per-user settings blob keyed by user name and path, optionally scoped to an entity id.
 * GLOBAL_USER_NAME is a marker that PersonalizationBL looks for in user names and quotes when
 * building filters.
 */
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Personalizations
{
	/// <summary>
	/// implementation of the IPersonalization interface.
	/// </summary>
	public class Personalization : IdResource, IPersonalization
	{
		public const string DATA = "data";
		public const string ENTITY_ID = "entity-id";
		public const string GLOBAL_USER_NAME = "GLOBAL_USER_NAME";
		public const string PATH = "path";
		public const string USER_NAME = "user-name";

		/// <summary>
		/// constructs a new personalization instance.
		/// </summary>
		public Personalization()
			: base("personalization")
		{
		}

		[FieldName(USER_NAME)]
		public string UserName { get; set; }

		[FieldName(PATH)]
		public string Path { get; set; }

		[FieldName(DATA)]
		public string Data { get; set; }

		/// <summary>
		/// Nullable. When it is null, PersonalizationBL.Persist matches existing records by user
		/// name and path only.
		/// </summary>
		[FieldName(ENTITY_ID)]
		public int? EntityID { get; set; }
	}
}
