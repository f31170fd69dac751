/*
 * Declares two event log contracts. IEventLogBL reads logs by a context pattern, by a date with a
 * buffer, by domain and project, or by page, and writes new entries from EventLogData.
 * IEventLogBLAdapter adds generic entity, command, versioning and locking operations, plus paged
 * lookups by run, host or reservation. Every paged method reports the full match count through an
 * out parameter, not through the returned page.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using static IXVEVO.PC.BL.Api.Filter;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Versions;

namespace IXVEVO.PC.BL.EventLog
{
    /// <summary>
    /// Represents Event Log Business Logic
    /// </summary>
    public interface IEventLogBL
    {
        IList<IEventLog> Get(string contextLike);

        IList<IEventLog> GetAll(string contextLike, System.DateTime dateTime, System.TimeSpan buffer);

        IList<IEventLog> Get(string contextLike, string domainName, string projectName);

        /// <summary>
        /// Use totalRecords to work out the page count. For example, 95 records with pageSize 20
        /// gives 5 pages.
        /// </summary>
        IList<IEventLog> Get(int pageSize, int pageIndex, string contextLike, out int totalRecords);

        IList<IEventLog> Get(int pageSize, int pageIndex, string contextLike, out int totalRecords, bool sendProjectUniqueId);

        IList<IEventLog> Get(int pageSize, int pageIndex, string contextLike, Sort sorting, out int totalRecords, bool sendProjectUniqueId);

        /// <summary>
        /// Write is the only member of IEventLogBL that adds data; all the others are queries.
        /// </summary>
        void Write(EventLogData eventLogData);
    }

    public interface IEventLogBLAdapter : IEntityBL<IEventLog>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IEventLog>
    {
        IList<IEventLog> GetRunRelatedLogs(int runId, int pageSize, int pageIndex, out int totalrecords);
        IList<IEventLog> GetHostRelatedLogs(string hostName, int pageSize, int pageIndex, out int totalrecords);
        IList<IEventLog> GetReservationRelatedLogs(int reservationId, int pageSize, int pageIndex, out int totalrecords);
    }
}
