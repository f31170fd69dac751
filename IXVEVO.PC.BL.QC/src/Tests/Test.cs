/*
 * Represents one test entity record as a set of named fields. Some properties are FieldName-tagged
 * auto-properties, and the rest read and write the base indexer directly, converting the stored
 * object on every read. The public string constants are field keys that TestBL reuses in queries,
 * field lists and filters. Renaming one therefore changes both the stored key and every filter
 * built from it.
 */
using System;
using IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Tests;
namespace IXVEVO.PC.BL.QC.Tests
{
    public class Test : NamedResource, ITest
    {
        /// <summary>
        /// These are field keys shared with the query builders. SUBJECT is an alias that resolves
        /// to the same string as PARENT_ID, so both address one field.
        /// </summary>
        public const String PARENT_ID = "parent-id";
        public const String LAST_MODIFIED = "last-modified";
        public const String NAME = "name";
        public const String RESOURCE_TYPE = "subtype-id";
        public const String CREATED_BY = "owner";
        public const String SERVICE_TEST_MODE = "service-test-mode";
        public const String SLA_DEFINED = "pc-sla-defined";
        public const String SUBJECT = PARENT_ID;
        public const String VER_STAMP = "ver-stamp";
        public const String PROTOCOL_TYPE = "protocol-type";
        public const String VC_VERSION_NUMBER = "vc-version-number";
        public const String VC_STATUS = "vc-status";
        public const String VC_USER_NAME = "check-out-user-name";
        public const String VC_COMMENTS = "vc-comments";
        public const String DESCRIPTION = "description";
        public const String WORKING_MODE = "working-mode";
        public const String STATUS = "status";
        public const String HAS_DEPENDENCIES = "has-dependencies";
        public const string IS_VALID = "pc-valid";
        public const string TEST_BLOB = "pc-blob";

        public Test()
            : base("test")
        { }

        [FieldName("pc-blob")]
        public String CLOB { get; set; }
        
        /// <summary>
        /// Each indexer-backed integer getter converts on read. Convert.ToInt32 turns a null stored
        /// value into 0, and a non-numeric string raises FormatException. The setter stores the
        /// value as given.
        /// </summary>
        public int Vusers
        {
            get
            {
                return Convert.ToInt32(this["pc-total-vusers"]);
            }
            set
            {
                this["pc-total-vusers"] = value;
            }
        }

        /// <summary>
        /// Nullable, so an absent value stays distinct from 0, unlike the indexer-backed integer
        /// properties, which report 0 for null.
        /// </summary>
        [FieldName("has-dependencies")]
        public int? HasDependencies { get; set; }

        [FieldName("vc-version-number")]
        public string VcVersionNumber { get; set; }

        [FieldName("vc-status")]
        public string VcStatus { get; set; }

        [FieldName("check-out-user-name")]
        public string VcUserName { get; set; }

        [FieldName("vc-comments")]
        public string VcComments { get; set; }

        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("working-mode")]
        public string WorkingMode { get; set; }

        public String ResourceType 
        {
            get { return Convert.ToString(this[RESOURCE_TYPE]); }
            set { this[RESOURCE_TYPE] = value; }
        }
        [FieldName("name")]
        public override String Name { get; set; }
        /// <summary>
        /// Nullable here, whereas TestSet declares its LastModified as a non-nullable DateTime.
        /// </summary>
        [FieldName("last-modified")]
        public DateTime? LastModified { get; set; }
        public int Valid
        {
            get
            {
                return Convert.ToInt32(this[IS_VALID]);
            }
            set
            {
                this[IS_VALID] = value;
            }
        }
        public string Errors
        {
            get
            {
                return Convert.ToString(this["pc-errors"]);
            }
            set
            {
                this["pc-errors"] = value;
            }
        }
        /// <summary>
        /// Uses the same key as PARENT_ID and SUBJECT, written here as a literal rather than
        /// through the constant.
        /// </summary>
        public int Parent
        {
            get
            {
                return Convert.ToInt32(this["parent-id"]);
            }
            set
            {
                this["parent-id"] = value;
            }
        }
        public int Steps
        {
            get
            {
                return Convert.ToInt32(this["steps"]);
            }
            set
            {
                this["steps"] = value;
            }
        }

        public string StoragePath
        {
            get
            {
                return Convert.ToString(this["storage-path"]);
            }
            set
            {
                this["storage-path"] = value;
            }
        }
        public String Status
        {
            get { return Convert.ToString(this[STATUS]); }
            set { this[STATUS] = value; }
        }
        /// <summary>
        /// Checks ContainsKey before reading, so a record without this field yields an empty string
        /// without touching the indexer. The other string getters read the indexer directly.
        /// </summary>
        public String ProtocolType
        {
            get
            {
                if (ContainsKey(PROTOCOL_TYPE))
                    return Convert.ToString(this[PROTOCOL_TYPE]);
                else
                    return "";
            }
            set { this[PROTOCOL_TYPE] = value; }
        }

        public String CreatedBy
        {
            get { return Convert.ToString(this[CREATED_BY]); }
            set { this[CREATED_BY] = value; }
        }
        /// <summary>
        /// TestBL.DownloadTest passes this stamp to the cached download of an unversioned test.
        /// </summary>
        public int VerStamp
        {
            get { return Convert.ToInt32(this[VER_STAMP]); }
            set { this[VER_STAMP] = value; }
        }
        public int SLADefined
        {
            get { return Convert.ToInt32(this[SLA_DEFINED]); }
            set { this[SLA_DEFINED] = value; }
        }
    }
}
