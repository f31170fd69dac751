using System;
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Cloud
{
    /// <summary>
    /// Cloud Audit host business logic.
    /// </summary>
    public interface ICloudAuditHost : IEntity
    {
        /// <summary>
        /// Account's Id
        /// </summary>
        int Account { get; set; }

        /// <summary>
        /// Attributes specific to the machine host
        /// </summary>
        string Attributes { get; set; }

        /// <summary>
        /// Identifier received from the provider upon resource provision, such as Virtual Machine ID
        /// </summary>
        string CloudHostIdentifier { get; set; }

        /// <summary>
        /// Host credit. To be updated upon host termination
        /// </summary>
        double Credit { get; set; }

        /// <summary>
        /// Host ID
        /// </summary>
        int HostID { get; set; }

        /// <summary>
        /// Image RepositoryItem ID of the host
        /// </summary>
        string Image { get; set; }

        /// <summary>
        /// The Installation ID the host
        /// </summary>
        string Installation { get; set; }

        /// <summary>
        /// The instance type of the host (in the provider)
        /// </summary>
        string InstanceType { get; set; }

        /// <summary>
        /// Host location in the provider
        /// </summary>
        string Location { get; set; }

        /// <summary>
        /// The host logical name
        /// </summary>
        string LogicalName { get; set; }

        /// <summary>
        /// The host name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Operation ID received from the provider upon termination initiation, which can be used later in status queries
        /// </summary>
        int? TerminateOperationID { get; set; }

        /// <summary>
        /// Operation ID received from the provider upon provision initiation, which can be used later in status queries
        /// </summary>
        int ProvisionOperationID { get; set; }

        /// <summary>
        /// Provision Start Time
        /// </summary>
        DateTime StartProvisionTime { get; set; }

        /// <summary>
        /// Represents actual provision status reflected from CAS when polling
        /// </summary>
        string ProvisionStatus { get; set; }

        /// <summary>
        /// Host purpose
        /// </summary>
        string Purpose { get; set; }

        /// <summary>
        /// The RequestItem ID through which the host was provisioned (used to find the host when not updated)
        /// </summary>
        string RequestItemId { get; set; }

        /// <summary>
        /// The RequestItem Request ID through which the host was provisioned (used to find the host when not updated)
        /// </summary>
        string RequestId { get; set; }

        /// <summary>
        /// Template RepositoryItem ID of the host
        /// </summary>
        string Template { get; set; }

        /// <summary>
        /// Represents actual termination status reflected from CAS when polling
        /// </summary>
        string TerminateStatus { get; set; }

        /// <summary>
        /// Termination Start Time
        /// </summary>
        DateTime? StartTerminateTime { get; set; }

        /// <summary>
        /// Total Idle Time (DOWN state)
        /// </summary>
        int? TotalIdleTime { get; set; }

        /// <summary>
        /// Total Up Time
        /// </summary>
        int? TotalUpTime { get; set; }

        /// <summary>
        /// Gets/Sets the Verstamp
        /// </summary>
        int? VerStamp { get; set; }

        /// <summary>
        /// Gets the resource type.
        /// </summary>
        string ResType { get; }
    }
}
