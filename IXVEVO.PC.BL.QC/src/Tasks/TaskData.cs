/*
 * Task parameters kept in the Rest Resource indexer under the keys task_type, task_desc and
 * task_context, exposed as string properties. Each getter returns ToString of the stored value.
 */
using IXVEVO.PC.BL.Tasks;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Tasks
{
    public class TaskData : Resource, ITaskData
    {
        public string Type
        {
            get { return this["task_type"].ToString(); }
            set { this["task_type"] = value; }
        }

        public string Description
        {
            get { return this["task_desc"].ToString(); }
            set { this["task_desc"] = value; }
        }

        public string Context
        {
            get { return this["task_context"].ToString(); }
            set { this["task_context"] = value; }
        }
    }
}
