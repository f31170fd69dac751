/*
 * Defines the fields of a cloud usage audit record as an entity: a project (by name, id and UID),
 * the lab host, the user, start and end times and a duration. RunID and TimeslotID are required
 * integers.
 */
using IXVEVO.PC.BL.Api;
using System;

namespace IXVEVO.PC.BL.Cloud
{
    public interface ICloudAuditUsage : IEntity
    {
        /// <summary>
        /// This is a double? here, while ICloudAuditOperations keeps Duration as a string.
        /// </summary>
        double? Duration
        {
            get;
            set;
        }

        DateTime? EndTime
        {
            get;
            set;
        }

        string LabHostId
        {
            get;
            set;
        }

        string ProjectName
        {
            get;
            set;
        }

        int? ProjectID
        {
            get;
            set;
        }

        string ProjectUID
        {
            get;
            set;
        }

        DateTime StartTime
        {
            get;
            set;
        }

        /// <summary>
        /// RunID and TimeslotID are not nullable, so every usage record names a run and a timeslot.
        /// </summary>
        int RunID
        {
            get;
            set;
        }

        int TimeslotID
        {
            get;
            set;
        }

        string User
        {
            get;
            set;
        }

        int? VerStamp
        {
            get;
            set;
        }
    }
}
