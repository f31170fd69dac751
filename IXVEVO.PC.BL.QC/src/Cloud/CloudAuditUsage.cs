/*
 * Defines a cloud usage record and its EntityBL binding. The record covers time span, lab host,
 * project, run and user. Every property except ProjectID carries ReadOnlyProperty. StartTime,
 * TimeslotID and RunID are required non-nullable values, whereas EndTime and Duration are nullable
 * and may be absent.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Cloud
{
	public class CloudAuditUsage : IdResource, ICloudAuditUsage
	{
		public CloudAuditUsage()
			: base("cloud-audit-usage")
		{
		}

		/// <summary>
		/// Duration is a double? here, while CloudAuditOperations keeps its "duration" as a string.
		/// </summary>
		[FieldName("duration")]
		[ReadOnlyProperty]
		public double? Duration
		{
			get;
			set;
		}

		/// <summary>
		/// EndTime is nullable and not required, unlike the required StartTime.
		/// </summary>
		[FieldName("end-time")]
		[ReadOnlyProperty]
		public System.DateTime? EndTime
		{
			get;
			set;
		}

		[RequiredField]
		[FieldName("cah-id")]
		[ReadOnlyProperty]
		public string LabHostId
		{
			get;
			set;
		}

		[FieldName("prj-name")]
		[ReadOnlyProperty]
		public string ProjectName
		{
			get;
			set;
		}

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

		[ReadOnlyProperty]
		[FieldName("start-time")]
		[RequiredField]
		public System.DateTime StartTime
		{
			get;
			set;
		}

		/// <summary>
		/// TimeslotID is read from the field "context-id", not from a field named after timeslots.
		/// </summary>
		[FieldName("context-id")]
		[RequiredField]
		[ReadOnlyProperty]
		public int TimeslotID
		{
			get;
			set;
		}

		[FieldName("run-id")]
		[ReadOnlyProperty]
		[RequiredField]
		public int RunID
		{
			get;
			set;
		}

		[FieldName("user")]
		[ReadOnlyProperty]
		[RequiredField]
		public string User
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

	public class CloudAuditUsageBL : EntityBL<ICloudAuditUsage, CloudAuditUsage>, ICloudAuditUsageBL
	{
		public CloudAuditUsageBL()
			: base("cloud-audit-usages")
		{
		}
	}
}
