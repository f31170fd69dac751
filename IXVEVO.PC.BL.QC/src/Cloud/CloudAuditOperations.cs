/*
 * Defines a read model for cloud audit operations and its EntityBL binding. Each property maps to
 * a hyphenated field name through FieldName. Almost all of them carry ReadOnlyProperty. Nine carry
 * RequiredField: AmountRequested, Operation, ProjectName, ProgressStatus, ProjectUID,
 * RequestItemId, StartTime, User and RequestId. Fields may come back absent, so most value-typed
 * properties are nullable. Only AmountRequested and StartTime are plain value types, and both are
 * required.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Cloud
{
	public class CloudAuditOperations : IdResource, ICloudAuditOperations
	{
		public CloudAuditOperations()
			: base("cloud-audit-operations")
		{
		}
		
		/// <summary>
		/// The three account properties share the "caa-" prefix. Here the account id is an int?,
		/// while CloudAuditTemplate maps the same "caa-id" key to a string.
		/// </summary>
		[ReadOnlyProperty]
		[FieldName("caa-id")]
		public int? AccountId
		{
			get;
			set;
		}

		[FieldName("caa-name")]
		[ReadOnlyProperty]
		public string AccountName
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("caa-account-number")]
		public string AccountNumber
		{
			get;
			set;
		}

		/// <summary>
		/// This is the required, non-nullable counterpart of AmountSucceeded below. AmountSucceeded
		/// stays null when no success count is present.
		/// </summary>
		[ReadOnlyProperty]
		[RequiredField]
		[FieldName("amount-requested")]
		public int AmountRequested
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("amount-succeeded")]
		public int? AmountSucceeded
		{
			get;
			set;
		}

		[FieldName("host-attributes")]
		[ReadOnlyProperty]
		public string Attributes
		{
			get;
			set;
		}

		/// <summary>
		/// The credit is a nullable double. CloudAuditTemplate holds the same concept as a
		/// required, non-nullable double under "credit".
		/// </summary>
		[ReadOnlyProperty]
		[FieldName("cat-credit")]
		public double? Credit
		{
			get;
			set;
		}

		/// <summary>
		/// Duration is typed as a string here, while CloudAuditUsage maps its "duration" field to a
		/// double?.
		/// </summary>
		[FieldName("duration")]
		[ReadOnlyProperty]
		public string Duration
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("cat-id")]
		public int? TemplateId
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("cat-image")]
		public string Image
		{
			get;
			set;
		}

		[FieldName("cat-image-id")]
		[ReadOnlyProperty]
		public string ImageId
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("cat-installation")]
		public string Installation
		{
			get;
			set;
		}

		/// <summary>
		/// This property is held as a string, not a bool, so its content passes through
		/// unconverted.
		/// </summary>
		[FieldName("host-is-reserved-ip")]
		[ReadOnlyProperty]
		public string IsReservedIP
		{
			get;
			set;
		}

		[FieldName("host-key-pair")]
		[ReadOnlyProperty]
		public string KeyPair
		{
			get;
			set;
		}

		[FieldName("location-name")]
		[ReadOnlyProperty]
		public string Location
		{
			get;
			set;
		}

		/// <summary>
		/// NotificationDate has no ReadOnlyProperty attribute, unlike the properties around it. Its
		/// field is "host-expiration-date".
		/// </summary>
		[FieldName("host-expiration-date")]
		public System.DateTime? NotificationDate
		{
			get;
			set;
		}

		[FieldName("operation")]
		[ReadOnlyProperty]
		[RequiredField]
		public string Operation
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[RequiredField]
		[FieldName("prj-name")]
		public string ProjectName
		{
			get;
			set;
		}

		[FieldName("host-priority")]
		[ReadOnlyProperty]
		public string Priority
		{
			get;
			set;
		}

		[FieldName("progress-status")]
		[RequiredField]
		[ReadOnlyProperty]
		public string ProgressStatus
		{
			get;
			set;
		}

		/// <summary>
		/// ProjectID is the only other property without ReadOnlyProperty. It is also nullable and
		/// not required, whereas ProjectUID is required.
		/// </summary>
		[FieldName("prj-id")]
		public int? ProjectID
		{
			get;
			set;
		}

		[RequiredField]
		[FieldName("prj-uid")]
		[ReadOnlyProperty]
		public string ProjectUID
		{
			get;
			set;
		}

		[FieldName("caa-provider")]
		[ReadOnlyProperty]
		public string Provider
		{
			get;
			set;
		}

		[FieldName("provider-location-id")]
		[ReadOnlyProperty]
		public string ProviderLocationID
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("cat-purpose")]
		public string Purpose
		{
			get;
			set;
		}

		[FieldName("request-item-id")]
		[ReadOnlyProperty]
		[RequiredField]
		public string RequestItemId
		{
			get;
			set;
		}

		[FieldName("host-security-group")]
		[ReadOnlyProperty]
		public string SecurityGroup
		{
			get;
			set;
		}

		[ReadOnlyProperty]
		[FieldName("cat-name")]
		public string TemplateName
		{
			get;
			set;
		}

		/// <summary>
		/// StartTime is mapped from the field "date" and is a required, non-nullable DateTime.
		/// </summary>
		[ReadOnlyProperty]
		[RequiredField]
		[FieldName("date")]
		public System.DateTime StartTime
		{
			get;
			set;
		}

		[FieldName("cat-type")]
		[ReadOnlyProperty]
		public string Type
		{
			get;
			set;
		}

		[FieldName("cat-type-id")]
		[ReadOnlyProperty]
		public string TypeId
		{
			get;
			set;
		}

		[RequiredField]
		[FieldName("user")]
		[ReadOnlyProperty]
		public string User
		{
			get;
			set;
		}

		[FieldName("request-id")]
		[RequiredField]
		[ReadOnlyProperty]
		public string RequestId
		{
			get;
			set;
		}

		/// <summary>
		/// The version stamp is nullable and not required. The same pattern appears in the template
		/// and usage entities.
		/// </summary>
		[FieldName("ver-stamp")]
		[ReadOnlyProperty]
		public int? VerStamp
		{
			get;
			set;
		}

		[FieldName("host-belongs-to-pool-ids")]
		[ReadOnlyProperty]
		public string HostBelongsToPoolIds
		{
			get;
			set;
		}

		[FieldName("location-id")]
		[ReadOnlyProperty]
		public string LocationId
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Both the entity and this BL pass the same string "cloud-audit-operations" to their base
	/// constructors.
	/// </summary>
	public class CloudAuditOperationsBL : EntityBL<ICloudAuditOperations, CloudAuditOperations>, ICloudAuditOperationsBL
	{
		public CloudAuditOperationsBL()
			: base("cloud-audit-operations")
		{
		}
	}
}
