/*
 * Defines a cloud template record and its EntityBL binding. The record has nine properties, and
 * every one carries both ReadOnlyProperty and RequiredField. VerStamp carries ReadOnlyProperty but
 * is neither required nor non-nullable. The entity passes "cloud-audit-template" to its base, and
 * the BL passes the plural "cloud-audit-templates".
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Cloud
{
	public class CloudAuditTemplate : IdResource, ICloudAuditTemplate
	{
		public CloudAuditTemplate()
			: base("cloud-audit-template")
		{
		}

		/// <summary>
		/// Account maps "caa-id" as a string, while CloudAuditOperations reads the same key into an
		/// int?.
		/// </summary>
		[RequiredField]
		[FieldName("caa-id")]
		[ReadOnlyProperty]
		public string Account
		{
			get;
			set;
		}

		/// <summary>
		/// Credit is a non-nullable double. A template record therefore always holds a number, with
		/// 0 when unset.
		/// </summary>
		[ReadOnlyProperty]
		[FieldName("credit")]
		[RequiredField]
		public double Credit
		{
			get;
			set;
		}

		[RequiredField]
		[FieldName("image")]
		[ReadOnlyProperty]
		public string Image
		{
			get;
			set;
		}

		[RequiredField]
		[FieldName("image-id")]
		[ReadOnlyProperty]
		public string ImageId
		{
			get;
			set;
		}

		[RequiredField]
		[FieldName("installation")]
		[ReadOnlyProperty]
		public string Installation
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("name")]
		[RequiredField]
		public string Name
		{
			get;
			set;
		}

		[FieldName("purpose")]
		[ReadOnlyProperty]
		[RequiredField]
		public string Purpose
		{
			get;
			set;
		}

		[FieldName("type")]
		[ReadOnlyProperty]
		[RequiredField]
		public string Type
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[RequiredField]
		[FieldName("type-id")]
		public string TypeId
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("ver-stamp")]
		public int? VerStamp
		{
			get;
			set;
		}
	}

	public class CloudAuditTemplateBL : EntityBL<ICloudAuditTemplate, CloudAuditTemplate>, ICloudAuditTemplateBL
	{
		public CloudAuditTemplateBL()
			: base("cloud-audit-templates")
		{
		}
	}
}
