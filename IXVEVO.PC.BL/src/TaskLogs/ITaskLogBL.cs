/*
 * Adds GetByTaskId to the standard entity, command, versioning and locking operations, returning a
 * list of task log entries for one task id.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.BL.Locking;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.TaskLogs
{
    public interface ITaskLogBL : IEntityBL<ITaskLog>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITaskLog>
    {
        IList<ITaskLog> GetByTaskId(int taskId);
    }
}
