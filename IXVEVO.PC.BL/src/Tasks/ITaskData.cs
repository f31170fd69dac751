/*
 * Holds the type, description and context strings given to IRunBL.CreateAsyncTask.
 */
using System;

namespace IXVEVO.PC.BL.Tasks
{
    public interface ITaskData
    {
        string Type { get; set; }
        string Description { get; set; }
        string Context { get; set; }
    }
}
