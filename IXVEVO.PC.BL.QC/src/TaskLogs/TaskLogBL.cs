/*
 * Serves the "task-logs" collection and fetches the logs that belong to one task.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.BL.TaskLogs;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Commands;

namespace IXVEVO.PC.BL.QC.TaskLogs
{
    public class TaskLogBL : QC.Api.EntityBL<ITaskLog, TaskLog>, ITaskLogBL
    {
        public TaskLogBL() : base("task-logs")
        {
        }

        public IList<ITaskLog> GetByTaskId(int taskId)
        {
            NameValueCollection query = new NameValueCollection();
            // The task id is compared with the PARENT_ID field as its decimal text, and no field
            // selection is set on the filter.
            query.Add(PARENT_ID, taskId.ToString());
            Filter filter = new Filter {Query = query};
            return Get(filter);
        }
    }
}
