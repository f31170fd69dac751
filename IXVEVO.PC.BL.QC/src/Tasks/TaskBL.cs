/*
 * Serves the "tasks" collection with fixed queries for system health tasks, running tasks and
 * install-patch tasks. Each method builds a Filter from a field list, a NameValueCollection of
 * conditions and sometimes a sort, then passes it to the base Get. The system health lookup needs
 * two calls in order: first it finds the newest health task, then it finds the tasks whose context
 * mentions that task's id.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tasks;
using IXVEVO.PC.Platform.Common;

namespace IXVEVO.PC.BL.QC.Tasks
{
    public class TaskBL : QC.Api.EntityBL<ITask, Task>, ITaskBL
    {
        /// <summary>
        /// Value of the "type" field that is used by all three install-patch queries.
        /// </summary>
        private const string INSTALL_PATCH_HOST_REMOTE_TASK = "InstallPatchHostRemoteTask";

        /// <summary>
        /// Value of the "type" field that picks out system health tasks in the first query of
        /// GetLatestSystemHealthResultsTasks.
        /// </summary>
        private const string SYSTEM_HEALTH_TASK = "ExecuteSystemHealth";


        public TaskBL() : base("tasks")
        {
        }

        public IList<ITask> GetLatestSystemHealthResultsTasks()
        {
            IList<string> fields = new List<string>
           {
               "id",
               "state",
               "name",
               "result",
               "creation-time",
               "end-time",
               "progress",
               "context",
               "type", 
               "passed", 
               "failure-reason"
           };

            NameValueCollection nameValues = new NameValueCollection
           {
               {"type", SYSTEM_HEALTH_TASK}
           };

            // Sorting by creation-time in descending order puts the most recent health task first,
            // which is the one the paged call below keeps.
            Filter filter = new Filter
            {
                Query = nameValues,
                Fields = fields,
                Sorting = new[] { new Filter.Sort { Field = "creation-time", Order = Filter.Sort.Direction.DESC } }
            };

            
            int totalCount = 0;
            // Fetches one task from the sorted results. totalCount is filled but not read
            // afterward.
            IList<ITask> tasks = Get(1, 1, filter, out totalCount);
            if (tasks.Count == 1)
            {
                int id = tasks[0].ID;
                // Matches tasks whose context text contains the health task id, so id 42 gives the
                // value '*42*'. The type condition and the sort are dropped, but the field list is
                // kept.
                nameValues = new NameValueCollection
               {
                   {"context", string.Format("'*{0}*'", id)},
               };

                filter = new Filter
                {
                    Query = nameValues,
                    Fields = fields
                };

                return Get(filter);
            }
            else
            {
                // Returns null, not an empty list, when the first query did not yield exactly one
                // task, so callers must check for null.
                return null;
            }

        }

        public IList<ITask> GetRunningTasks()
        {
            IList<string> fields = new List<string>
           {
               "id",
               "creation-time",
               "owner",
               "type", 
               "name",
               "state",
               "progress",
               "context"
           };

            // The state is sent as the integer text of the TaskState value, not its name.
            NameValueCollection nameValues = new NameValueCollection
           {
               {"state", ((int)TaskState.Running).ToString()}
           };

            Filter filter = new Filter
            {
                Query = nameValues,
                Fields = fields
            };

            return Get(filter);
        }

        public IList<ITask> GetInstallPatchTasks()
        {
            IList<string> fields = new List<string>
           {
               "id",
               "creation-time",
               "owner",
               "type", 
               "name",
               "state",
               "progress",
               "passed",
               "end-time",
               "failure-reason"
           };


            // Only the type is filtered, so tasks in every state are returned.
            NameValueCollection nameValues = new NameValueCollection
           {
               {"type", INSTALL_PATCH_HOST_REMOTE_TASK}
           };

            Filter filter = new Filter
            {
                Query = nameValues,
                Fields = fields
            };

            return Get(filter);
        }

        /// <summary>
        /// Filters install-patch tasks on the Finished state, sent as its number in text.
        /// </summary>
        public IList<ITask> GetInstallPatchNotRunningTasks()
        {
            // Same fields as GetInstallPatchTasks, plus context.
            IList<string> fields = new List<string>
           {
               "id",
               "creation-time",
               "owner",
               "type", 
               "name",
               "state",
               "progress",
               "passed",
               "end-time",
               "failure-reason",
               "context"
           };


            NameValueCollection nameValues = new NameValueCollection
           {
               {"type", INSTALL_PATCH_HOST_REMOTE_TASK},
               {"state", ((int)TaskState.Finished).ToString()}
           };

            Filter filter = new Filter
            {
                Query = nameValues,
                Fields = fields
            };

            return Get(filter);
        }

        public IList<ITask> GetLast24HoursInstallPatchTasks()
        {
            // A 24-hour window that ends now in local time. For a call at 10:00, it spans from
            // 10:00 the previous day to 10:00 today. Both ends are formatted by
            // DateUtils.ToJavaDate and wrapped in single quotes.
            string creationTimeRange = string.Format(">='{0}' and <='{1}'", DateUtils.ToJavaDate(System.DateTime.Now.AddDays(-1)), DateUtils.ToJavaDate(System.DateTime.Now));

            IList<string> fields = new List<string>
           {
               "id",
               "creation-time",
               "owner",
               "type", 
               "name",
               "state",
               "progress",
               "passed",
               "end-time",
               "failure-reason",
               "context"
           };


            NameValueCollection nameValues = new NameValueCollection
           {
               {"creation-time", creationTimeRange },
               {"type", INSTALL_PATCH_HOST_REMOTE_TASK}
           };

            Filter filter = new Filter
            {
                Query = nameValues,
                Fields = fields
            };

            return Get(filter);
        }
    }
}
