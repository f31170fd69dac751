/*
 * Reads and writes event log entries. Writes go straight to EventLogProxy. Each read builds a
 * Filter from a context wildcard, and optionally the current project's unique id, then sends it
 * through a generic entity reader on "event-log-reads". The paged overloads chain down to one that
 * adds sorting and turns a page number into a record offset. GetAll adds a time window, filtered
 * coarsely by date on the server and then exactly in memory.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.EventLog;
using IXVEVO.PC.BL.Projects;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Rest.EventLog;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
namespace IXVEVO.PC.BL.QC.EventLog
{
    public class EventLogBL : IEventLogBL
    {
        public void Write(EventLogData eventLogData)
        {
            _writeProxy.Write(eventLogData);
        }

        public EventLogBL()
        {            
        }
        /// <summary>
        /// converts a number to qc date format
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private string DateToQCString(DateTime dateTime)
        {
            DateTimeFormatInfo format_info = new DateTimeFormatInfo();
            format_info.MonthDayPattern = "yyyy-MM-dd";
            return dateTime.ToString("m", format_info);
        }

        public IList<IEventLog> GetAll(string contextLike, DateTime dateTime, TimeSpan buffer)
        {
            // The exact bounds are kept for the in-memory check below, since the server query only
            // compares dates.
            var fromDateTime = dateTime - buffer;
            var toDateTime = dateTime + buffer;
            String fromTime = DateToQCString(dateTime - buffer);
            // Pushes the upper date one day past the window's end so its last day is included; the
            // exact check trims the extra. With a call at 10:00 and a one-hour buffer, the query
            // spans that date to the next date, and then only logs strictly after 09:00 and before
            // 11:00 are kept.
            String toTime = DateToQCString((dateTime + buffer).AddDays(1));
            // Wrapping the context in asterisks and quotes makes it a wildcard pattern, so a value
            // such as "RunId: 7;" matches any context that contains it.
            var query = new NameValueCollection(2)
            {
                {EventLog.CONTEXT, String.Format("'*{0}*'", contextLike)},
                {
                    EventLog.CREATION_TIME,
                    (String.Format(">'{0}' AND <'{1}'", fromTime, toTime))
                }
            };
            Filter filter = new Filter {Query = query};
            var logs = _readProxy.Get(filter, false, "");
            List<IEventLog> retVal = new List<IEventLog>();
            DateTimeFormatInfo format_info = new DateTimeFormatInfo();
            format_info.MonthDayPattern = "yyyy-MM-dd";
            foreach (var log in logs)
            {
                // Parses with the same yyyy-MM-dd month-day pattern. The comparisons are strict,
                // so a log stamped exactly at either edge is dropped.
                DateTime logTime = DateTime.Parse(log.CreationTime, format_info);
                if (logTime > fromDateTime && logTime < toDateTime)
                {
                    retVal.Add(log);
                }
            }
            return retVal;
        }


        public IList<IEventLog> Get(string contextLike)
        {
            // Uses the domain and project of the current SSO context.
            return Get(contextLike, AppContext.Current.Domain, AppContext.Current.Project);
        }

        public IList<IEventLog> Get(string contextLike, string domainName, string projectName)
        {
            var projectsBL = BLRegistry.Resolve<IProjectBL>();
            // The project is looked up so its unique id can be added to the filter, which limits
            // matches to that project's logs.
            var project = projectsBL.Get(domainName, projectName);
            var query = new NameValueCollection(2)
            {
                {EventLog.PROJECT_UID, project.UniqueID},
                {EventLog.CONTEXT, String.Format("'*{0}*'", contextLike)}                
            };
            Filter filter = new Filter { Query = query };
            return _readProxy.Get(filter, false, "");
        }

        public IList<IEventLog> Get(int pageSize, int pageIndex, string contextLike, out int totalRecords)
        {
            // Defaults to filtering by the current project.
            return Get(pageSize, pageIndex, contextLike, out totalRecords, true);
        }

        public IList<IEventLog> Get(int pageSize, int pageIndex, string contextLike, out int totalRecords, bool sendProjectUniqueId)
        {
            // Sorts newest first, by id descending.
            Filter.Sort sorting = new Filter.Sort { Order = Filter.Sort.Direction.DESC, Field = "id" };
            return Get(pageSize, pageIndex, contextLike, sorting, out totalRecords, sendProjectUniqueId);
        }

        public IList<IEventLog> Get(int pageSize, int pageIndex, string contextLike, Filter.Sort sorting, out int totalRecords, bool sendProjectUniqueId)
        {
            var projectsBL = BLRegistry.Resolve<IProjectBL>();
            // The project is always looked up, even when its id is not added to the query below.
            var project = projectsBL.Get(AppContext.Current.Domain, AppContext.Current.Project);
            var query = new NameValueCollection(2)
            {                                
                {EventLog.CONTEXT, String.Format("'*{0}*'", contextLike)}
            };

            // When this is false, matching logs are not limited to the current project.
            if (sendProjectUniqueId)
            {
                query.Add(EventLog.PROJECT_UID, project.UniqueID);
            }
            Filter filter = new Filter { Query = query };
            // A null sort adds no sorting to the filter.
            if (sorting != null)
            {
                var sortList = new List<Filter.Sort>() { sorting };
                filter.Sorting = sortList;
            }

            // Pages count from 1; the proxy takes the 1-based index of the page's first record.
            return _readProxy.Get(pageSize, (pageIndex - 1) * pageSize + 1, filter, out totalRecords);
        }



        /// <summary>
        /// Generic entity reader bound to "event-log-reads"; every read method in this class goes
        /// through it.
        /// </summary>
        private readonly Api.EntityBL<IEventLog, EventLog> _readProxy = new Api.EntityBL<IEventLog, EventLog>("event-log-reads");

        #region members

        /// <summary>
        /// Used only by Write.
        /// </summary>
        private readonly EventLogProxy _writeProxy = new EventLogProxy();

        #endregion
    }
}
