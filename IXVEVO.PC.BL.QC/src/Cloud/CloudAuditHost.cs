/*
 * Describes an audit record of one cloud host, covering its account, image, template and location,
 * the provision and terminate operations with their status and times, and usage totals. It derives
 * from IdResource with the type name "cloud-audit-host", and CloudAuditHostBL pairs it with the
 * "cloud-audit-hosts" collection. Every property is marked ReadOnlyProperty and bound to a wire
 * field by FieldName.
 */
using IXVEVO.PC.BL.Cloud;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.Cloud
{
  public class CloudAuditHost : IdResource,ICloudAuditHost
  {
    public CloudAuditHost()
      : base("cloud-audit-host")
    {
    }

    /// <summary>
    /// Bound to "caa-id" even though it is named Account, so trace server data by the field name.
    /// </summary>
    [FieldName("caa-id")]
    [ReadOnlyProperty]
    [RequiredField]
    public int Account
    {
      get;
      set;
    }

    [FieldName("attributes")]
    [ReadOnlyProperty]
    public string Attributes
    {
      get;
      set;
    }

    [FieldName("identifier")]
    [RequiredField]
    [ReadOnlyProperty]
    public string CloudHostIdentifier
    {
      get;
      set;
    }

    [FieldName("credit")]
    [RequiredField]
    [ReadOnlyProperty]
    public double Credit
    {
      get;
      set;
    }

    [FieldName("host-id")]
    [RequiredField]
    [ReadOnlyProperty]
    public int HostID
    {
      get;
      set;
    }

    [FieldName("image")]
    [RequiredField]
    [ReadOnlyProperty]
    public string Image
    {
      get;
      set;
    }

    [FieldName("installation")]
    [RequiredField]
    [ReadOnlyProperty]
    public string Installation
    {
      get;
      set;
    }

    [FieldName("instance-type")]
    [RequiredField]
    [ReadOnlyProperty]
	public string InstanceType
    {
      get;
      set;
    }

    [FieldName("location-name")]
    [RequiredField]
    [ReadOnlyProperty]
    public string Location
    {
      get;
      set;
    }

    [FieldName("logical-name")]
    [ReadOnlyProperty]
    public string LogicalName
    {
      get;
      set;
    }

    /// <summary>
    /// Not an override, because IdResource is the base here, so Name is an ordinary property bound
    /// to "host-name" rather than "name".
    /// </summary>
    [FieldName("host-name")]
    [RequiredField]
    [ReadOnlyProperty]
    public string Name
    {
      get;
      set;
    }

    /// <summary>
    /// Nullable, like the terminate-side and usage fields below, so an absent value can stay null
    /// instead of 0.
    /// </summary>
    [FieldName("cao-deprov-id")]
    [ReadOnlyProperty]
    public int? TerminateOperationID
    {
      get;
      set;
    }

    [FieldName("cao-prov-id")]
    [RequiredField]
    [ReadOnlyProperty]
    public int ProvisionOperationID
    {
      get;
      set;
    }

    /// <summary>
    /// A non-nullable DateTime and a RequiredField, unlike the nullable end-time below.
    /// </summary>
    [FieldName("start-time")]
    [RequiredField]
    [ReadOnlyProperty]
    public DateTime StartProvisionTime
    {
      get;
      set;
    }

    [FieldName("provision-status")]
    [RequiredField]
    [ReadOnlyProperty]
    public string ProvisionStatus
    {
      get;
      set;
    }

    [FieldName("purpose")]
    [RequiredField]
    [ReadOnlyProperty]
    public string Purpose
    {
      get;
      set;
    }

    [FieldName("request-item-id")]
    [RequiredField]
    [ReadOnlyProperty]
    public string RequestItemId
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

    [FieldName("template")]
    [RequiredField]
    [ReadOnlyProperty]
    public string Template
    {
      get;
      set;
    }

    [FieldName("terminate-status")]
    [ReadOnlyProperty]
    public string TerminateStatus
    {
      get;
      set;
    }

    /// <summary>
    /// Bound to "end-time", although the property is named StartTerminateTime.
    /// </summary>
    [FieldName("end-time")]
    [ReadOnlyProperty]
    public DateTime? StartTerminateTime
    {
      get;
      set;
    }
    /// <summary>
    /// The int? type keeps an unset total distinct from a total of 0.
    /// </summary>
    [FieldName("total-idle-time")]
    [ReadOnlyProperty]
    public int? TotalIdleTime
    {
      get;
      set;
    }

    [FieldName("total-up-time")]
    [ReadOnlyProperty]
    public int? TotalUpTime
    {
      get;
      set;
    }

    /// <summary>
    /// Nullable here, unlike the non-nullable VerStamp of CloudAccount.
    /// </summary>
    [FieldName("ver-stamp")]
    [ReadOnlyProperty]
    public int? VerStamp
    {
      get;
      set;
    }
  }
}
