/*
 * REST resource of type 'target-ip' holding one IP and mask pair, linked to a project-properties
 * record through its 'parent-id' field. Each FieldName attribute maps a property to its serialized
 * field name.
 */
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.Projects
{
    public class TargetIPs:IdResource,ITargetIPs
    {
        public const String MASK = "mask";
        public const String PRJ_PROPS_ID = "parent-id";
        public TargetIPs() : base("target-ip")
        { }

        [FieldName("ip")]
        public string IP
        {
            get;set;
        }

        [FieldName("mask")]
        public string Mask
        {
            get;set;
        }

        /// <summary>
        /// project properties id - maps to the parent id in the database
        /// </summary>
        [FieldName("parent-id")]
        public int? ProjectPropertiesID
        {
            get;set;
        }
    }
}
