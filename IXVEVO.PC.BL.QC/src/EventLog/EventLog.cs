/*
 * Maps an event log entry read back from the server, binding each string property to the field
 * named by the matching constant. EventLogBL and EventLogBLAdapter use the same constants to build
 * query filters, so the constants must keep the server's field names.
 */
using IXVEVO.PC.Rest.SerializationAttributes;
using System;

namespace IXVEVO.PC.BL.QC.EventLog
{
    public class EventLog : Api.NamedResource, IXVEVO.PC.BL.EventLog.IEventLog
    {
        public const string ACTION = "action";
        public const string CATEGORY = "category";
        public const string CONTEXT = "context";
        /// <summary>
        /// Creation time is kept as a string here; EventLogBL.GetAll parses it when it narrows
        /// results to a time window.
        /// </summary>
        public const string CREATION_TIME = "creation-time";
        public const string DESCRIPTION = "description";
        public const string EVENT_TYPE = "event-type";
        public const string MODULE = "module";
        public const string NAME = "name";
        public const string OWNER = "owner";
        public const string PROJECT_UID = "project-uid";
        public const string SOURCE = "source";
        public const string SUB_MODULE = "sub-module";
        public const string FLOW_CONTEXT = "flow-context-id";

        /// <summary>
        /// Uses the resource type "event-log-read", while the BL classes read the collection
        /// "event-log-reads".
        /// </summary>
        public EventLog() : base("event-log-read") { }

        [FieldName("name")]
        public override string Name { get; set; }
        
        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("owner")]
        public string Owner { get; set; }
        
        [FieldName("creation-time")]
        public string CreationTime { get; set; }

        [FieldName("module")]
        public string Module { get; set; }

        [FieldName("sub-module")]
        public string SubModule { get; set; }

        [FieldName("category")]
        public string Category { get; set; }

        [FieldName("source")]
        public string Source { get; set; }

        [FieldName("action")]
        public string Action { get; set; }
        
        [FieldName("context")]
        public string Context { get; set; }

        [FieldName("project-uid")]
        public string ProjectUId { get; set; }

        [FieldName("event-type")]
        public string EventType { get; set; }

        [FieldName("flow-context-id")]
        public string FlowContext { get; set; }
    }
}
