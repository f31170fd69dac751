/*
 * Maps a lab task entity whose name, status, timing, parameters and description come from fields
 * tagged with FieldName and ReadOnlyProperty. LabTaskBL gives access to it and adds nothing to the
 * inherited entity operations beyond the "lab-tasks" collection name.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.LabTasks;
using IXVEVO.PC.QC.Common.MaintenanceTaskManagement;
using IXVEVO.PC.Rest.SerializationAttributes;


namespace IXVEVO.PC.BL.QC.LabTasks
{
    public class LabTask : Api.IdResource, ILabTask
    {
        public LabTask() : base("lab-task")
        {
        }

        [FieldName("name")]
        [ReadOnlyProperty]
        public string TaskName { get; set; }

        [FieldName("status")]
        [ReadOnlyProperty]
        public string Status { get; set; }

        /// <summary>
        /// Start time, interval and timeout are held as plain ints, and their units are not stated
        /// here.
        /// </summary>
        [FieldName("start-time")]
        [ReadOnlyProperty]
        public int TaskStartTime { get; set; }

        [FieldName("interval")]
        [ReadOnlyProperty]
        public int TaskInterval { get; set; }

        [FieldName("timeout")]
        [ReadOnlyProperty]
        public int TaskTimeout { get; set; }

        [FieldName("parameters")]
        [ReadOnlyProperty]
        public Dictionary<string, TaskParameterValue> TaskParameters { get; set; }

        [FieldName("description")]
        [ReadOnlyProperty]
        public string TaskDescription { get; set; }
    }

    public class LabTaskBL : Api.EntityBL<ILabTask, LabTask>, ILabTaskBL
    {
        public LabTaskBL() : base("lab-tasks")
        {
        }
    }
}
