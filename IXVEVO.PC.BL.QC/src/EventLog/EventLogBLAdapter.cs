/*
 * Serves the event log viewer. It turns a run, host or reservation into a context pattern and
 * hands the paged query to the registered IEventLogBL. It also loads header rows for a date range
 * through its own entity base. Run logs stay limited to the current project; host and reservation
 * logs are not.
 */
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Platform.Common;
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using System;

namespace IXVEVO.PC.BL.QC.EventLog
{
    /// <summary>
    /// This class is used specifically by the event log viewer UI.
    /// Specifically the logome functions (e.g. GetRunLogs, GetHostLogs etc.)
    /// </summary>
    public class EventLogBLAdapter : EntityBL<IXVEVO.PC.BL.EventLog.IEventLog, EventLog>, IXVEVO.PC.BL.EventLog.IEventLogBLAdapter
    {
        public EventLogBLAdapter() : base("event-log-reads") { }

        #region IEventLogBLAdapter

        public IList<IXVEVO.PC.BL.EventLog.IEventLog> GetRunRelatedLogs(int runId, int pageSize, int pageIndex, out int totalrecords)
        {
            IXVEVO.PC.BL.EventLog.IEventLogBL eventLogBL = BLRegistry.Resolve<IXVEVO.PC.BL.EventLog.IEventLogBL>();
            // The context text "RunId: {id};" must match how entries are written. The trailing
            // semicolon keeps run 1 from also matching "RunId: 12;".
            return eventLogBL.Get(pageSize, pageIndex, String.Format("RunId: {0};", runId), out totalrecords);
        }

        public IList<IXVEVO.PC.BL.EventLog.IEventLog> GetHostRelatedLogs(string hostName, int pageSize, int pageIndex, out int totalrecords)
        {
            IXVEVO.PC.BL.EventLog.IEventLogBL eventLogBL = BLRegistry.Resolve<IXVEVO.PC.BL.EventLog.IEventLogBL>();
            // Passes false, so host logs are not limited to the current project.
            return eventLogBL.Get(pageSize, pageIndex, String.Format("Host: {0};", hostName), out totalrecords, false);
        }

        public IList<IXVEVO.PC.BL.EventLog.IEventLog> GetReservationRelatedLogs(int reservationId, int pageSize, int pageIndex, out int totalrecords)
		{
            IXVEVO.PC.BL.EventLog.IEventLogBL eventLogBL = BLRegistry.Resolve<IXVEVO.PC.BL.EventLog.IEventLogBL>();
            // Reservation ids are matched under the "Timeslot" label in the context text, and the
            // results are also not limited to the current project.
            return eventLogBL.Get(pageSize, pageIndex, String.Format("Timeslot: {0};", reservationId), out totalrecords, false);
		}
        #endregion

        public override IList<IXVEVO.PC.BL.EventLog.IEventLog> GetHeaders(DateRange filter)
        {
            // Takes the domain and project from the current SSO context so headers can be limited
            // to that project.
            var projectsBL = BLRegistry.Resolve<IXVEVO.PC.BL.Projects.IProjectBL>();
            String domain_name = Security.SSO.AppContext.Current.Domain;
            String project_name = Security.SSO.AppContext.Current.Project;
            var project = projectsBL.Get(domain_name, project_name);

            var collection = new System.Collections.Specialized.NameValueCollection(1) { {EventLog.PROJECT_UID, project.UniqueID} };
            // Combines the project condition with the date range, which is applied to the
            // creation-time field.
            var queryFilter = ToQueryFilter(filter, EventLog.CREATION_TIME, null, collection);

            // Sorts newest first, so the cap below keeps the most recent entries.
            queryFilter.Sorting = new List<Filter.Sort> { new Filter.Sort { Field = "id", Order = Filter.Sort.Direction.DESC } };

            //for old logs, we want to retrieve the first 2k
            int dummy;
            // Fetches at most 2000 records, starting at the first; the total count is discarded.
            var resources = _proxy.GetResources(queryFilter, 2000, 1, out dummy);
            return Api.Helper.ToList<IXVEVO.PC.BL.EventLog.IEventLog, EventLog>(resources);
        }
    }
}
