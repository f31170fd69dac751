/*
 * Maps a lab host record of the "LabHost" type to typed properties. Simple values are
 * auto-properties bound to schema names with FieldName attributes. Others read and write the
 * resource indexer directly, using Convert.ToString so that a null value comes back as an empty
 * string. Boolean flags are stored as text and read back through Helper.IsTrue. The purpose text
 * is parsed lazily into a cached HostPurposes object, and the IsLoadGenerator, IsDataProcessor,
 * IsController and IsQTP checks all read through that cache.
 */
using System;
using System.Web;
using System.Net;

using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Hosts;
using IXVEVO.PC.BL.QC.Api;

using IXVEVO.PC.Rest;
using IXVEVO.PC.Rest.SerializationAttributes;

using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.BL.QC.Hosts
{
    public class Host : NamedResource, BL.Hosts.IHost
    {
        public const string ENTITY_REST_POSTFIX = "LabHosts";

        /// <summary>
        /// These field names appear both in the FieldName attributes here and as filter keys in
        /// HostBL queries. Changing a value changes what the server is asked for and what is read
        /// back.
        /// </summary>
        public static class QCSchemaParams
        {
            public const string BELONGS_TO_POOLS = "belongs-to-pools";
            public const string DESCRIPTION = "description";
            public const string DOMAIN = "domain";
            public const string HOST_PROPERTY2 = "prop2";
            public const string HOST_PROPERTY3 = "prop3";
            public const string INSTALLATION = "installation";
            public const string INSTALLED_COMPONENTS = "installed-components";
            public const string IP_ADDRESS = "ip-address";
            public const string IS_OFW = "is-ofw";
            public const string LABEL = "label";
            public const string LOCATION_ID = "location-id";
            public const string LOCATION_NAME = "loc-name";
            public const string LOGICAL_NAME = "logical-name";
            public const string MIL_ID = "mil-id";
            public const string MIL_NAME = "mil-name";
            public const string NAME = "name";
            public const string OFW_PROPERTIES = "ofw-properties";
            public const string OS_TYPE = "os-type";
            public const string PASSWORD = "password";
            public const string PRIORITY = "priority";
            public const string PUID = "puid";
            public const string PURPOSE = "purpose";
            public const string RECOVERY_ATTEMPT = "recovery-attempt";
            public const string RUNTIME_STATE = "runtime-state";
            public const string SIS_ENABLED = "sis-enabled";
            public const string SIS_GROUP = "sis-group";
            public const string SSL_ENABLED = "ssl-enabled";
            public const string STATE = "state";
            public const string TABLE_NAME = "LAB_HOSTS";
            public const string TYPE = "type";
            public const string USERNAME = "username";
            public const string ACTIVE_RESERVATION_ID = "active-reservation-id";
            /// <summary>
            /// The Attributes property is stored in the generic prop1 field; prop2 and prop3 have
            /// constants of their own.
            /// </summary>
            public const string ATTRIBUTES = "prop1";
            public const string SOURCE = "source";
            public const string CLOUD_ACCOUNT = "account-id";
            public const string CLOUD_HOST_IDENTIFIER = "identifier";
            public const string CLOUD_IMAGE = "image";
            public const string CLOUD_INSTANCE_TYPE = "instance-type";
            public const string CLOUD_REGION = "provider-location-id";
            public const string CLOUD_REQUEST_ID = "request-id";
            public const string CLOUD_TEMPLATE = "cloud-template";
            public const string CREATION_TIME = "creation-time";
            public const string VERSION = "version";
            public const string CREATED_ON_PROJECT = "created-in-project";
            public const string CREATED_BY = "created-by";
        }

        public Host()
            : base("LabHost")
        {
        }

        [FieldName(QCSchemaParams.NAME)]
        public override string Name { get; set; }

        // IP address
        public string IPAddress
        {
            // Convert.ToString turns a null field into an empty string, so this getter does not
            // hand null to callers. The indexer-backed string properties below use the same
            // pattern.
            get { return Convert.ToString(this[QCSchemaParams.IP_ADDRESS]); }
            set { this[QCSchemaParams.IP_ADDRESS] = value; }
        }
        
        // Displayed name
        public string Label
        {
            get { return Convert.ToString(this[QCSchemaParams.LABEL]); }
            set { this[QCSchemaParams.LABEL] = value; }
        }

        // Description
        [FieldName(QCSchemaParams.DESCRIPTION)]
        public string Description { get; set; }

        [FieldName(QCSchemaParams.ATTRIBUTES)]
        public string Attributes { get; set; }

        // SSL Enable
        public bool SSLEnabled
        {
            get
            {
                object s = null;

                // TryGetValue lets a record without the ssl-enabled field read as false instead of
                // touching a missing key. IsOFW below uses the same guard.
                if (TryGetValue(QCSchemaParams.SSL_ENABLED, out s))
                {
                    string v = Convert.ToString(s);
		            return Helper.IsTrue(v);
                }

                return false;
            }
            set 
            {
                // The flag is written as the text "Y" or "N", not as a boolean value.
                this[QCSchemaParams.SSL_ENABLED] = value ? "Y" : "N";
            }
        }

        // SIS Enable
        public bool SisEnabled
        {
            get
            {
                // Unlike SSLEnabled, this getter reads the indexer directly without a TryGetValue
                // guard first.
                string v = Convert.ToString(this[QCSchemaParams.SIS_ENABLED]);
                return Helper.IsTrue(v);
            }
            set
            {
                // The flag is stored as "Enable" or "Disable", a different vocabulary from the Y/N
                // text used for SSL.
                this[QCSchemaParams.SIS_ENABLED] = value ? "Enable" : "Disable";
            }
        }

        // SIS Group
        public string SisGroup
        {
            get { return Convert.ToString(this[QCSchemaParams.SIS_GROUP]); }
            set { this[QCSchemaParams.SIS_GROUP] = value; }
        }

        // PAL's host UUID
        [FieldName(QCSchemaParams.PUID)]
        public string PUID { get; set; }

        #region MDE fields
        [FieldName(QCSchemaParams.SOURCE)]
        public string Source { get; set; }

        [FieldName(QCSchemaParams.CLOUD_ACCOUNT)]
        public string CloudAccount { get; set; }

        /// <summary>
        /// Binds the same account-id field as CloudAccount. The ReferenceValue flag sets this
        /// mapping apart from the plain one above.
        /// </summary>
        [FieldName(QCSchemaParams.CLOUD_ACCOUNT, ReferenceValue = true)]
        public string CloudAccountName { get; set; }

        [FieldName(QCSchemaParams.CLOUD_HOST_IDENTIFIER)]
        public string CloudHostIdentifier { get; set; }

        [FieldName(QCSchemaParams.CLOUD_IMAGE)]
        public string CloudImage { get; set; }

        [FieldName(QCSchemaParams.CLOUD_INSTANCE_TYPE)]
        public string CloudInstanceType { get; set; }

        [FieldName(QCSchemaParams.CLOUD_REGION)]
        public string CloudRegion { get; set; }

        [FieldName(QCSchemaParams.CLOUD_REQUEST_ID)]
        public string CloudRequestId { get; set; }
        
        [FieldName(QCSchemaParams.CLOUD_TEMPLATE)]
        public string CloudTemplate { get; set; }

        /// <summary>
        /// Nullable, so a host with no creation time can be represented.
        /// </summary>
        [FieldName(QCSchemaParams.CREATION_TIME)]
        public DateTime? CreationTime { get; set; }

        [FieldName(QCSchemaParams.CREATED_BY)]
        public string CreatedBy { get; set; }

        [FieldName(QCSchemaParams.CREATED_ON_PROJECT)]
        public string CreatedOnProject { get; set; }
        #endregion

        // Logical name
        [FieldName(QCSchemaParams.LOGICAL_NAME)]
        public string LogicalName { get; set; }

        // LocationID
        [FieldName(QCSchemaParams.LOCATION_ID)]
        public string LocationID { get; set; }

        // LocationName
        [FieldName(QCSchemaParams.LOCATION_NAME)]
        public string LocationName { get; set; }

        // IsOfw
        public bool IsOFW
        {
            get 
            {
                object s = null;

                if (TryGetValue(QCSchemaParams.IS_OFW, out s))
                {
                    string v = Convert.ToString(s);
                    return Helper.IsTrue(v);
                }

                return false;
            }
            // The setter stores the bool itself, not text. The getter runs it through
            // Convert.ToString, which gives "True" or "False", before Helper.IsTrue sees it.
            set { this[QCSchemaParams.IS_OFW] = value; }
        }

        // MI Listener ID
        [FieldName(QCSchemaParams.MIL_ID)]
        public string MIListnerID { get; set; }

        // MI Listener Name
        [FieldName(QCSchemaParams.MIL_NAME)]
        public string MIListnerName { get; set; }

        // Firewall
        public string OverFirewallProperties
        {
            get { return Convert.ToString(this[QCSchemaParams.OFW_PROPERTIES]); }
            set { this[QCSchemaParams.OFW_PROPERTIES] = value; }
        }

        // Installation
        [FieldName(QCSchemaParams.INSTALLATION)]
        public string Installation { get; set; }

        // Intalled Components
        public string InstalledComponents
        {
            // Read-only: this class offers no way to set installed components.
            get { return Convert.ToString(this[QCSchemaParams.INSTALLED_COMPONENTS]); }
        }

        public string OsType
        {
            get { return Convert.ToString(this[QCSchemaParams.OS_TYPE]); }
            set { this[QCSchemaParams.OS_TYPE] = value; }
        }

        [FieldName(QCSchemaParams.VERSION)]
        public string Version { get; set; }

        /// <summary>
        /// Cached parse of the purpose field. It stays null until the field has been read with
        /// non-empty text or the setter assigns it.
        /// </summary>
        private HostPurposes purposes;
		public HostPurposes Purposes
		{
			get 
			{
                // Parsing is retried on every get while purposes is null, for example when the
                // purpose field is missing or empty. Once a value is cached, later writes to the
                // purpose field through the indexer are not picked up. Only the Purposes setter
                // keeps the cache and the field in step.
                if (purposes == null)
                {
                    initPurposes();
                }

				return purposes;
			}
			set
			{
				purposes = value;
				// Keeps the raw field in sync with the cached object. Assigning null clears the
				// field to null as well.
				this[QCSchemaParams.PURPOSE] = purposes != null ? purposes.ToString() : null;
			}
		}

        private void initPurposes() { 
            object s = null;

            if(TryGetValue(QCSchemaParams.PURPOSE, out s))
            {
                // Empty or missing text leaves purposes null, so the Is* checks below return false
                // instead of parsing an empty purpose list.
                if(!string.IsNullOrEmpty(Convert.ToString(s)))
                {
                    var v = Convert.ToString(s);
                    purposes = new HostPurposes(v);
                } 
            }
        }

        public bool IsLoadGenerator
        {
            // Each of these checks goes through the Purposes getter, which may trigger the lazy
            // parse. Each returns false when no purpose is recorded.
            get
            { return Purposes != null && Purposes.IsLoadGenerator; }
        }

        public bool IsDataProcessor
        {
            get
            {
                if(Purposes == null)
                {
                    return false;
                }

                return Purposes.IsDataProcessor;
            }
        }

        public bool IsController
        {
            get { return Purposes != null && Purposes.IsController; }
        }

        public bool IsQTP
        {
            get { return Purposes != null && Purposes.IsQTP; }
        }

        [FieldName(QCSchemaParams.BELONGS_TO_POOLS)]
        public string BelongsToPools { get; set; }

        /// <summary>
        /// Same belongs-to-pools field as BelongsToPools, mapped here with ReferenceValue set.
        /// </summary>
        [FieldName(QCSchemaParams.BELONGS_TO_POOLS, ReferenceValue = true)]
        public string PoolNames { get; set; }

        [FieldName(QCSchemaParams.PRIORITY)]
        public string Priority { get; set; }

        [FieldName(QCSchemaParams.ACTIVE_RESERVATION_ID)]
        public string ActiveReservation { get; set; }
        
        public string UserName
        {
            get { return Convert.ToString(this[QCSchemaParams.USERNAME]); }
            set { this[QCSchemaParams.USERNAME] = value; }
        }

        [FieldName(QCSchemaParams.PASSWORD)]
        [Ciphered]
        public string Password { get; set; }
        
        public string Domain
        {
            get { return Convert.ToString(this[QCSchemaParams.DOMAIN]); }
            set { this[QCSchemaParams.DOMAIN] = value; }
        }

        /// <summary>
        /// Enum-typed. Conversion between HostState and the stored field text is left to the
        /// FieldName mapping, as it is for RunTimeState below.
        /// </summary>
        [FieldName(QCSchemaParams.STATE)]
        public HostState State
        {
            get;
            set;
        }

        [FieldName(QCSchemaParams.RUNTIME_STATE)]
        public HostRunTimeState RunTimeState
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a host with no recorded recovery attempt count can be represented.
        /// </summary>
        [FieldName(QCSchemaParams.RECOVERY_ATTEMPT)]
        public int? RecoveryAttempt { get; set; }        
    }
}
