using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.QC.Common.MaintenanceTaskManagement;

namespace IXVEVO.PC.BL.LabTasks
{
    /// <summary>
    /// Represents the lab task record from the system.
    /// </summary>
    public interface ILabTask : IEntity
    {
        /// <summary>
        /// Status type of the task (Active, Not Active, Inactive)
        /// </summary>
        string Status
        {
            // Status text for the task.
            get;
            set;
        }

        /// <summary>
        /// Description of the task
        /// </summary>
        string TaskDescription
        {
            get;
            set;
        }

        /// <summary>
        /// Interval in minutes from the end of the task to the start of the next one
        /// </summary>
        /// <remarks>Unit: Minutes</remarks>
        int TaskInterval
        {
            // Measured in minutes, as is TaskStartTime; TaskTimeout is in seconds, so do not mix
            // the units. For example, an interval of 60 with a timeout of 3600 allows up to one
            // hour of running.
            get; 
            set;
        }

        /// <summary>
        /// Name of the task
        /// </summary>
        string TaskName
        {
            get;
            set;
        }

        /// <summary>
        /// Hash table containing the specific task's parameters and values
        /// </summary>
        Dictionary<string, TaskParameterValue> TaskParameters
        {
            // Keyed by parameter name; the maintenance facade reads recovery settings from these.
            get;
            set;
        }

        /// <summary>
        /// Start time in minutes of a task
        /// </summary>
        /// <remarks>First task start time should be between 0 - TaskInterval</remarks>
        /// <remarks>Unit: Minutes</remarks>
        int TaskStartTime
        {
            // Should lie between 0 and TaskInterval, so a 60-minute task may start at minute 0 to
            // 60.
            get;
            set;
        }

        /// <summary>
        /// Time in seconds that the task can be active before being terminated.
        /// </summary>
        /// <remarks>Unit: Seconds</remarks>
        int TaskTimeout
        {
            get;
            set;
        }
    }
}
