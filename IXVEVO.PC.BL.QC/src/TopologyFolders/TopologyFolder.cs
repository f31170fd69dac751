/*
 * A named resource for topology folders in which only Name is mapped by attribute. The other
 * properties use the base indexer directly and convert values with Convert when reading.
 * ResourceType always returns a fixed string but stores any assignment under "subtype-id".
 */
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.TopologyFolders
{
    public class TopologyFolder : QC.Api.NamedResource, BL.TopologyFolders.ITopologyFolder
    {
        [FieldNameAttribute("name")]
        public override string Name { get; set; }

        /// <summary>
        /// Read-only here; a missing description reads as an empty string.
        /// </summary>
        public string Description 
        {
            get
            {
                return Convert.ToString(this["description"]);
            }
        }

        public int Parent
        {
            get
            {
                // Convert.ToInt32 turns a missing parent-id into 0.
                return Convert.ToInt32(this["parent-id"]);
            }
            set
            {
                this["parent-id"] = value;
            }
        }

        public string ResourceType
        {
            get
            {
                return "TopologyFolder";
            }
            set
            {
                this["subtype-id"] = value;
            }
        }

        public TopologyFolder()
            : base("TopologyFolder")
        {
        }
    }
}
