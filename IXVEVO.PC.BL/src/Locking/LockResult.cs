/*
 * Outcome of a lock attempt: the entity, whether it succeeded or was already locked, and the
 * locking user.
 */
using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.Locking
{
    public class LockResult<TEntity> where TEntity : IEntity
    {
        public enum Status { Success, AlreadyLocked }
        public TEntity Data { get; set; }
        public Status LockStatus { get; set; }
        public string LockingUser { get; set; }
    }
}
