/*
 * Holds a serializable command that names a class, a task id and string parameters, with every
 * property still settable after construction.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.SystemHealth.Core
{
    /// <summary>
    /// The command class.
    /// </summary>
    [Serializable]
    public class Command : ICommand
    {
        public Command(string className, int taskId, Dictionary<string, string> taskParams)
        {
            ClassName = className;
            TaskId = taskId;
            // The caller's dictionary is kept by reference rather than copied, so later changes
            // the caller makes to it also show through Params.
            Params = taskParams;
        }

        public string ClassName { get; set; }

        public int TaskId { get; set; }

        public Dictionary<string, string> Params { get; set; }
    }
}
