using System;
using IXVEVO.PC.BL.TaskLogs;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.TaskLogs
{
    /// <summary>
    /// One log entry of a task (collection task-logs); parent-id is the task's id.
    /// </summary>
    public class TaskLog : QC.Api.IdResource, ITaskLog
    {
        public TaskLog()
            : base("task-log")
        {
        }

        [FieldName("creation-time")]
        public DateTime CreationTime { get; set; }

        [FieldName("description")]
        public string Description { get; set; }

        [FieldName("parent-id")]
        public int TaskID { get; set; }

        [FieldName("type")]
        public LogType TaskLogType { get; set; }
    }
}
