/*
 * Defines a log entry linked to a task through TaskID, with a creation time, a text description
 * and a LogType severity.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Api.Attributes;
using System;

namespace IXVEVO.PC.BL.TaskLogs
{
    public interface ITaskLog : IEntity
    {
        DateTime CreationTime { get; set; }

        string Description { get; set; }

        int TaskID { get; set; }

        LogType TaskLogType { get; set; }
    }

    /// <summary>
    /// Info, Warning and Error map to 0, 1 and 2 by order, so inserting or reordering members
    /// shifts those numbers.
    /// </summary>
    [EnumRepresentation(EnumRepresentations.Numerical)]
    public enum LogType
    {
        Info,
        Warning,
        Error      
    }
}
