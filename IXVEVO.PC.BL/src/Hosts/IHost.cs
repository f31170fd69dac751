using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.LTOM.Model;


namespace IXVEVO.PC.BL.Hosts
{
    /// <summary>
    /// Represents the host state.
    /// </summary>
    /// <remarks></remarks>
    [Serializable]
    [Api.Attributes.EnumRepresentation(Api.Attributes.EnumRepresentations.ListNamesBased)]
    public enum HostState : int
    {
        /// <summary>
        /// The host is operational
        /// </summary>
        [Api.Attributes.EnumDescription("HOST_STATUS_OPERATIONAL")]
        Operational,

        /// <summary>
        /// The host is not operational.
        /// </summary>
        [Api.Attributes.EnumDescription("HOST_STATUS_NON_OPERATIONAL")]
        NonOperational,

        /// <summary>
        /// The host is unavailable
        /// </summary>
        [Api.Attributes.EnumDescription("HOST_STATUS_UNAVAILABLE")]
        Unavailable
    }

    /// <summary>
    /// Represents the host's run-time state.
    /// </summary>
    [Serializable]
    [Api.Attributes.EnumRepresentation(Api.Attributes.EnumRepresentations.ListNamesBased)]
    public enum HostRunTimeState : int
    {
        /// <summary>
        /// Run-time activity of a host. Each value maps to a description key through
        /// EnumDescription, so renaming a key changes what clients receive.
        /// </summary>
        [Api.Attributes.EnumDescription("HOST_STATE_IDLE")]
        Idle,

        [Api.Attributes.EnumDescription("HOST_STATE_INITIALIZING")]
        Initializing,

        [Api.Attributes.EnumDescription("HOST_STATE_RUNNING")]
        Running,

        [Api.Attributes.EnumDescription("HOST_STATE_STOPPING")]
        Stopping,

        [Api.Attributes.EnumDescription("HOST_STATE_COLLATING_RESULTS")]
        CollatingResults,

        [Api.Attributes.EnumDescription("HOST_STATE_CREATING_ANALYSIS_DATA")]
        CreatingAnalysisData,

        [Api.Attributes.EnumDescription("HOST_STATE_DATA_PROCESSING")]
        DataProcessing,

        [Api.Attributes.EnumDescription("HOST_STATE_REBOOTING")]
        Rebooting,

        [Api.Attributes.EnumDescription("HOST_STATE_INSTALLING")]
        Installing,
        
        /// <summary>
        /// The values from here to NotExisting cover the cloud host lifecycle: provisioning, its
        /// failure causes and termination.
        /// </summary>
        [Api.Attributes.EnumDescription("HOST_STATE_PROVISIONING")]
        Provisioning,
       
        [Api.Attributes.EnumDescription("HOST_STATE_PROVISION_FAILED")]
        ProvisionFailed,
       
        [Api.Attributes.EnumDescription("HOST_STATE_PENDING_CLOUD_PROVIDER_CHECKS")]
        PendingCloudProviderChecks,
       
        [Api.Attributes.EnumDescription("HOST_STATE_PENDING_ALM_CHECKS")]
        PendingAlmChecks,
      
        [Api.Attributes.EnumDescription("HOST_STATE_PROVISION_FAILED_ON_CLOUD_PROVIDER_CHECKS")]
        ProvisionFailedOnCloudProviderChecks,
       
        [Api.Attributes.EnumDescription("HOST_STATE_PROVISION_FAILED_ON_ALM_CHECKS")]
        ProvisionFailedOnAlmChecks,
        
        [Api.Attributes.EnumDescription("HOST_STATE_PROVISION_FAILED_ON_TIMEOUT")]
        ProvisionFailedOnTimeout,
       
        [Api.Attributes.EnumDescription("HOST_STATE_PROVISION_FAILED_ON_ATTACHING_IP")]
        ProvisionFailedOnAttachingIp,
        
        [Api.Attributes.EnumDescription("HOST_STATE_TERMINATING")]
        Terminating,
        
        [Api.Attributes.EnumDescription("HOST_STATE_PENDING_TERMINATION_REQUEST")]
        PendingTerminationRequest,
        
        [Api.Attributes.EnumDescription("HOST_STATE_TERMINATION_FAILED")]
        TerminationFailed,
        
        /// <summary>
        /// The enum is ListNamesBased and Serializable, so appending new members is the safer
        /// change; reordering shifts the underlying ints.
        /// </summary>
        [Api.Attributes.EnumDescription("HOST_STATE_NOT_EXISTING")]
        NotExisting
    }

    /// <summary>
    /// Represents a host from the REST.
    /// </summary>
    public interface IHost : INamedEntity
    {
        /// <summary>
        /// Gets or sets a collection of the pools a host belongs to.
        /// </summary>
        /// <value>
        /// A collection of host pool entities.
        /// </value>
        string BelongsToPools
        {
            get;
            set;
        }
       
        /// <summary>
        /// Gets or sets a collection of the pools a host belongs to.
        /// </summary>
        /// <value>
        /// A comma seperated string of pools a host belongs to.
        /// </value>
        string PoolNames
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the domain.
        /// </summary>
        /// <value>The domain.</value>
        string Domain
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the host's installation directory.
        /// </summary>
        /// <value>The host's installation directory.</value>
        string Installation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the installed components.
        /// </summary>
        /// <value>The installed components.</value>
        string InstalledComponents
        {
            get;
        }

        /// <summary>
        /// Gets or sets the ip address.
        /// </summary>
        /// <value>The ip address.</value>
        string IPAddress
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is controller.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is controller; otherwise, <c>false</c>.
        /// </value>
        bool IsController
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is data processor.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is data processor; otherwise, <c>false</c>.
        /// </value>
        bool IsDataProcessor
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is load generator.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is load generator; otherwise, <c>false</c>.
        /// </value>
        bool IsLoadGenerator
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is qtp.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is qtp; otherwise, <c>false</c>.
        /// </value>
        bool IsQTP
        {
            get;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is over firewall.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is OFW; otherwise, <c>false</c>.
        /// </value>
        bool IsOFW
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        string Label
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the location id.
        /// </summary>
        /// <value>The location id.</value>
        string LocationID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the location name.
        /// </summary>
        /// <value>The location name.</value>
        string LocationName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Logical Name, internally used LG/C/DP name.
        /// </summary>
        /// <value>Logical Name.</value>
        string LogicalName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the MI listener id.
        /// </summary>
        /// <value>The MI listener id.</value>
        string MIListnerID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the MI listener name.
        /// </summary>
        /// <value>The MI listener name.</value>
        string MIListnerName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of the os.
        /// </summary>
        /// <value>The type of the os.</value>
        string OsType
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the over firewall properties.
        /// </summary>
        /// <value>The over firewall properties.</value>
        string OverFirewallProperties
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
        string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>The priority.</value>
        string Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets PUID.
        /// </summary>
        /// <value>PUID.</value>
        string PUID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>The source.</value>
        string Source
        {
            get;
            set;
        }

        /// <summary>
        /// The Cloud properties below describe hosts provisioned through a cloud account and may be
        /// empty for other hosts.
        /// </summary>
        string CloudAccount
        {
            get;
            set;
        }

        string CloudAccountName
        {
            get;
            set;
        }

        /// <summary>
        /// The provider-side identifier, distinct from the entity id used by this layer.
        /// </summary>
        string CloudHostIdentifier
        {
            get;
            set;
        }

        string CloudImage
        {
            get;
            set;
        }

        string CloudInstanceType
        {
            get;
            set;
        }

        string CloudRegion
        {
            get;
            set;
        }

        /// <summary>
        /// Links the host to the cloud request that created it, as in
        /// ICloudAuditOperations.RequestId.
        /// </summary>
        string CloudRequestId
        {
            get;
            set;
        }

        string CloudTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the purposes.
        /// </summary>
        /// <value>
        /// The purposes.
        /// </value>
        HostPurposes Purposes
        {
            // Role flags of the host; IsController, IsLoadGenerator and IsDataProcessor are
            // read-only views of these roles.
            get;
            set;
        }

        /// <summary>
        /// Recovery attempts counter
        /// </summary>
        int? RecoveryAttempt
        {
            // Nullable counter of recovery attempts; null means no attempt has been recorded. It
            // is written through IMaintenanceTaskFacadeBL.UpdateHostRecoveryAttempt.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the state of the run time.
        /// </summary>
        /// <value>The state of the run time.</value>
        HostRunTimeState RunTimeState
        {
            // Independent of State: State gives operational health, RunTimeState gives current
            // activity.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [SIS enabled].
        /// </summary>
        /// <value><c>true</c> if [SIS enabled]; otherwise, <c>false</c>.</value>
        bool SisEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the SIS group.
        /// </summary>
        /// <value>The SIS group.</value>
        string SisGroup
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [SSL enabled].
        /// </summary>
        /// <value><c>true</c> if [SSL enabled]; otherwise, <c>false</c>.</value>
        bool SSLEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        HostState State
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>The name of the user.</value>
        string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets ActiveReservationID
        /// </summary>
        /// <value>ActiveReservationID</value>
        string ActiveReservation
        {
            // Despite the name, this holds the active reservation id as a string.
            get;
            set;
        }

        /// <summary>
        /// Gets architecture attributes of the host (x64,x86)
        /// </summary>
        /// <value>Host attributes (x64,x86)</value>
        string Attributes
        {
            // Holds architecture values such as x64 or x86 as a string.
            get;
            set;
        }

        /// <summary>
        /// Gets host creation time
        /// </summary>
        DateTime? CreationTime
        {
            get;
            set;
        }

        /// <summary>
        /// Gets host version, required for OMI hosts
        /// </summary>
        string Version
        {
            get;
            set;
        }

        /// <summary>
        /// Gets user name which created cloud host
        /// </summary>
        string CreatedBy
        {
            get;
            set;
        }

        /// <summary>
        /// Gets project name where cloud host was created
        /// </summary>
        string CreatedOnProject
        {
            get;
            set;
        }
    }
}
