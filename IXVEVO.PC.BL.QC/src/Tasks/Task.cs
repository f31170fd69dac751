/*
 * Data object for a task record: state, result, progress, type, timing, owner and context
 * properties are bound by FieldName attributes to server fields, and the string constants give
 * those field names to callers.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.Tasks;
using System;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.Tasks
{
    public class Task : QC.Api.IdResource, ITask
    {
        /// <summary>
        /// StartTime is stored in the "creation-time" field, so queries and sorts on the start time
        /// use that name.
        /// </summary>
        public const string START_TIME = "creation-time";
        public const string END_TIME = "end-time";
        public const string OWNER = "owner";
        public const string TYPE = "type";
        /// <summary>
        /// Description is bound to the "name" field, not to a "description" field.
        /// </summary>
        public const string DESCRIPTION = "name";
        public const string STATE = "state";
        public const string PROGRESS = "progress";
        public const string RESULT = "result";
        public const string PASSED = "passed";
        public const string FAILURE_REASON = "failure-reason";
        public const string CONTEXT = "context";

        public Task()
            : base("task")
        {
        }

        [FieldName("state")]
        public TaskState State { get; set; }

        [FieldName("result")]
        public string Result { get; set; }

        /// <summary>
        /// Nullable, so an unset progress stays null rather than reading as 0. StartTime and
        /// EndTime follow the same rule.
        /// </summary>
        [FieldName("progress")]
        public int? Progress { get; set; }

        [FieldName("type")]
        public string TaskType { get; set; }

        [FieldName("name")]
        public string Description { get; set; }

        [FieldName("ver-stamp")]
        public string VerStamp { get; set; }

        [FieldName("passed")]
        public string Passed { get; set; }

        [FieldName("failure-reason")]
        public string FailureReason { get; set; }

        [FieldName("creation-time")]
        public DateTime? StartTime { get; set; }

        [FieldName("end-time")]
        public DateTime? EndTime { get; set; }

        [FieldName("owner")]
        public string Owner { get; set; }

        [FieldName("context")]
        public string Context { get; set; }
    }
}
