/*
 * Defines the fields of a lab run record as an entity. A run is identified by RunId,
 * ReservationId, ProjectPUID and TestId, and carries the controller, load generators, Vuser count,
 * dates, state, status and temporary results path. TestId is the only number that cannot be null;
 * RunId and ReservationId may be absent.
 */
using System;

namespace IXVEVO.PC.BL.LabRuns
{
    using Api;

    /// <summary>
    /// Represents the lab run record from the system.
    /// </summary>
    public interface ILabRun : IEntity
    {
        int? RunId
        {
            get;
            set;
        }

        int? ReservationId
        {
            get;
            set;
        }

        string ProjectPUID
        {
            get;
            set;
        }

        string TestName
        {
            get;
            set;
        }

        string ControllerName
        {
            get;
            set;
        }

        /// <summary>
        /// IsDeleted and IsTempResultsDeleted are strings, not bools, so callers must interpret
        /// their text.
        /// </summary>
        string IsDeleted
        {
            get;
            set;
        }

        string IsTempResultsDeleted
        {
            get;
            set;
        }

        string State
        {
            get;
            set;
        }

        string Status
        {
            get;
            set;
        }

        string TempResultsDirectoryPath
        {
            get;
            set;
        }

        /// <summary>
        /// Duration is stored separately from StartDate and EndDate, and nothing here derives one
        /// from the others.
        /// </summary>
        int? Duration
        {
            get;
            set;
        }

        int TestId
        {
            get;
            set;
        }

        DateTime? StartDate
        {
            get;
            set;
        }

        /// <summary>
        /// All load generators are held in a single string value.
        /// </summary>
        string LoadGenerators
        {
            get;
            set;
        }

        int? VusersInvolved
        {
            get;
            set;
        }

        DateTime? EndDate
        {
            get;
            set;
        }

        string Name { get; set; }

        string UserName { get; set; }

        string RunUrl { get; set; }

    }
}
