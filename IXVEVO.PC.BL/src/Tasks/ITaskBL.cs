/*
 * Extends the standard entity, command, versioning and locking operations with five queries, each
 * returning a task list: running tasks, install-patch tasks under three filters, and the latest
 * system-health results.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.Tasks
{
    public interface ITaskBL : IEntityBL<ITask>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITask>
    {
        IList<ITask> GetRunningTasks();

        IList<ITask> GetInstallPatchTasks();

        IList<ITask> GetInstallPatchNotRunningTasks();

        IList<ITask> GetLatestSystemHealthResultsTasks();

        IList<ITask> GetLast24HoursInstallPatchTasks();
    }
}
