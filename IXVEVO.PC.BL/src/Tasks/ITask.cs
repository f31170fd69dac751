/*
 * Describes a background task as an entity. It holds its type, description, owner and context
 * text, nullable progress and start and end times, and Passed, Result and FailureReason strings.
 * Its TaskState tracks pause, continue and abort requests up to Finished.
 */
using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Api.Attributes;

namespace IXVEVO.PC.BL.Tasks
{
    public interface ITask : IEntity
    {
        String Description {get;set;}

        String FailureReason {get;set;}

        String Passed {get;set;}

        Nullable<int> Progress {get;set;}

        String Result {get;set;}

        Nullable<DateTime> StartTime {get;set;}

        Nullable<DateTime> EndTime {get;set;}

        TaskState State {get;set;}

        String TaskType {get;set;}

        String VerStamp {get;set;}

        String Owner { get; set; }

        string Context { get; set; }
    }

    /// <summary>
    /// Values follow declaration order, Running 0 through Finished 5, so inserting or reordering
    /// members changes the number of every later state.
    /// </summary>
    [EnumRepresentation(EnumRepresentations.Numerical)]
    public enum TaskState
    { 
        Running,
        PauseRequested,
        Paused,
        ContinueRequested,
        AbortRequested,
        Finished
    }
}
