using System;

namespace IXVEVO.PC.QC.Common.MaintenanceTaskManagement
{
    /// <summary>
    /// The value of one lab-task parameter, as it travels inside a task's serialized parameter
    /// dictionary.
    /// </summary>
    [Serializable]
    public class TaskParameterValue
    {
        public string Value { get; set; }
    }
}
