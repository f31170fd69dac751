/*
 * Declares the business operations for runs. These are the entity, command, version-control and
 * locking operations from four base interfaces, plus analysis, late analysis and collation by run
 * id, data-processor analysis and creation of an asynchronous task from ITaskData. It also covers
 * lookup by one or several status strings, run ids related to tests or test instances with or
 * without paging, and state and activity checks for a run context.
 */
using System.Collections.Generic;

using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.Tasks;
using System.ComponentModel;

namespace IXVEVO.PC.BL.Runs
{
    public interface IRunBL : IEntityBL<IRun>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<IRun>
    {
        void Analyze(int id);

        void LateAnalyze(int id);

        void Collate(int id);

        IInfo DataProcessorAnalyze(int id);

        IInfo CreateAsyncTask(ITaskData taskData);

        [Description("Gets all runs by specified status")]
        IList<IRun> Get(string status);

        [Description("Gets all runs by specified statuses")]
        IList<IRun> Get(IList<string> status);

        /// <summary>
        /// The paged overload also returns totalRecords through an out parameter, so callers can
        /// work out the page count from a single call; the overload below takes no paging
        /// arguments.
        /// </summary>
        [Description("Gets test instance related run ids")]
        IList<int> GetTestInstanceRelatedIds(IList<int> testIds, IList<int> testInstanceIds, int pageSize,
            int pageIndex, out int totalRecords);

        [Description("Gets test instance related run ids")]
        IList<int> GetTestInstanceRelatedIds(IList<int> testIds, IList<int> testInstanceIds);

        LT.Model.RunStatus GetRunState(LT.Model.Execution.RunContext runContext);

        bool IsRunActive(LT.Model.Execution.RunContext runContext);
    }
}
