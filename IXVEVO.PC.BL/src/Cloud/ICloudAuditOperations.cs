/*
 * Defines the fields of a cloud audit operation record as an entity: the account, the requested
 * and succeeded amounts, credit, image, location, project, request identifiers, the user and the
 * start time. The interface has only properties and no behaviour, so implementations decide how
 * the values are filled and stored. Most fields are strings, including ones that read like flags
 * or durations, so callers must parse or compare text. Apart from the strings, AmountRequested and
 * StartTime are the only members that cannot be null. Every other number or date is nullable and
 * may be absent.
 */
using System;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Cloud
{
    public interface ICloudAuditOperations : IEntity
    {
        int? AccountId
        {
            get;
            set;
        }

        string AccountName
        {
            get;
            set;
        }

        string AccountNumber
        {
            get;
            set;
        }

        /// <summary>
        /// This is not nullable, while AmountSucceeded is, so a record can lack a succeeded count
        /// but never a requested one.
        /// </summary>
        int AmountRequested
        {
            get;
            set;
        }

        int? AmountSucceeded
        {
            get;
            set;
        }

        string Attributes
        {
            get;
            set;
        }

        double? Credit
        {
            get;
            set;
        }

        /// <summary>
        /// This is text here, but ICloudAuditUsage.Duration is a double?, so the two cannot be used
        /// interchangeably without parsing.
        /// </summary>
        string Duration
        {
            get;
            set;
        }

        int? TemplateId
        {
            get;
            set;
        }

        string Image
        {
            get;
            set;
        }

        string ImageId
        {
            get;
            set;
        }

        string Installation
        {
            get;
            set;
        }

        /// <summary>
        /// This is typed as string rather than bool, so its meaning depends on the text an
        /// implementation stores.
        /// </summary>
        string IsReservedIP
        {
            get;
            set;
        }

        string KeyPair
        {
            get;
            set;
        }

        string Location
        {
            get;
            set;
        }

        DateTime? NotificationDate
        {
            get;
            set;
        }

        string Operation
        {
            get;
            set;
        }

        string ProjectName
        {
            get;
            set;
        }

        string ProjectUID
        {
            get;
            set;
        }

        string ProviderLocationID
        {
            get;
            set;
        }

        string Purpose
        {
            get;
            set;
        }

        string SecurityGroup
        {
            get;
            set;
        }

        string TypeId
        {
            get;
            set;
        }

        string Priority
        {
            get;
            set;
        }

        string ProgressStatus
        {
            get;
            set;
        }

        int? ProjectID
        {
            get;
            set;
        }

        string Provider
        {
            get;
            set;
        }

        string TemplateName
        {
            get;
            set;
        }

        /// <summary>
        /// StartTime is a plain DateTime, so unlike NotificationDate it always holds a value.
        /// </summary>
        DateTime StartTime
        {
            get;
            set;
        }

        string Type
        {
            get;
            set;
        }

        string User
        {
            get;
            set;
        }

        string RequestId
        {
            get;
            set;
        }

        string RequestItemId
        {
            get;
            set;
        }

        /// <summary>
        /// This is nullable here, whereas ICloudAccount.VerStamp is a plain int.
        /// </summary>
        int? VerStamp
        {
            get;
            set;
        }

        /// <summary>
        /// The plural name is backed by a single string, so all pool ids travel together in one
        /// value.
        /// </summary>
        string HostBelongsToPoolIds { get; set; }

        /// <summary>
        /// This is separate from Location and ProviderLocationID, so a record can carry three
        /// distinct location strings.
        /// </summary>
        string LocationId { get; set; }
    }
}
