/*
 * Defines a named resource whose properties map to string field keys through FieldNameAttribute,
 * with the keys declared as public constants in the same class. Every property except ResourceType
 * is an auto-property tagged with one of these keys. ResourceType instead writes through the base
 * indexer under the "type" key and always reads back a fixed string. Because the constants are
 * public, other code can refer to the same keys; TopologyBL, for example, sorts on LAST_MODIFIED.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.Topologies
{
    public class Topology : QC.Api.NamedResource, BL.Topologies.ITopology
    {
        public const string RESOURCE_TYPE = "type";
        public const string FIELD_NAME = "name";
        public const string FIELD_PARENT_ID = "parent-id";
        public const string FIELD_DESCRIPTION = "description";
        public const string FIELD_LAYOUT_DATA = "layout-data";
        public const string FIELD_TOPOLOGY_DATA = "topology-data";
        public const string FIELD_SITESCOPE_SERVER = "sitescope-server";
        public const string FIELD_SITESCOPE_PORT = "sitescope-port";
        public const string FIELD_SITESCOPE_SSL = "sitescope-ssl";
        public const string FIELD_ENABLE_MONITORS = "enable-monitors";
        public const string FIELD_SITESCOPE_URL = "sitescope-url";
        public const string FIELD_SITESCOPE_GROUP_ID = "sitescope-groupid";
        public const string FIELD_CREATED_BY = "created-by";
        public const string LAST_MODIFIED = "last-modified";
        public const string FIELD_MONITOR_SETS = "monitor-sets";
        public const string HAS_DEPENDENCIES = "has-dependencies";

        /// <summary>
        /// Passes the fixed name "Topology" to the base; ResourceType's getter returns the same
        /// string.
        /// </summary>
        public Topology()
            : base("Topology")
        {

        }
        [FieldNameAttribute(FIELD_NAME)]
        public override string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The getter ignores anything that was set and always returns "Topology". The setter
        /// stores the value in the base indexer under RESOURCE_TYPE, so a later read of this
        /// property never shows what was written.
        /// </summary>
        public string ResourceType
        {
            get
            {
                return "Topology";
            }
            set 
            {
                this[RESOURCE_TYPE] = value; 
            }
        }

        /// <summary>
        /// Marked RequiredField as well as carrying its key. Since it is an int, an unset parent
        /// reads as 0 rather than null.
        /// </summary>
        [FieldNameAttribute(FIELD_PARENT_ID), RequiredField]
        public int Parent
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_DESCRIPTION)]
        public string Description
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_LAYOUT_DATA)]
        public string Layout
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_TOPOLOGY_DATA)]
        public string Data
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_MONITOR_SETS)]
        public string MonitorSets
        {
            get;
            set;
        }

        /// <summary>
        /// The SiteScope settings, including the port and the SSL flag, are plain strings, so
        /// nothing here parses or checks them as numbers or booleans.
        /// </summary>
        [FieldNameAttribute(FIELD_SITESCOPE_SERVER)]
        public string SisServer
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_SITESCOPE_PORT)]
        public string SisPort
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_SITESCOPE_SSL)]
        public string SisSSL
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_ENABLE_MONITORS)]
        public string EnableMonitors
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_SITESCOPE_URL)]
        public string SisUrl
        {
            get;
            set;
        }

        [FieldNameAttribute(FIELD_SITESCOPE_GROUP_ID)]
        public string TopologySisGroupId
        {
            get;
            set;
        }
        [FieldNameAttribute(FIELD_CREATED_BY)]
        public string CreatedBy
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable, so a record without this key can stay null; TopologyBL.GetTopLatest sorts on
        /// this key.
        /// </summary>
        [FieldNameAttribute(LAST_MODIFIED)]
        public DateTime? LastModified
        {
            get;
            set;
        }
    }
}
