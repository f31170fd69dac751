using IXVEVO.PC.BL.Api;


namespace IXVEVO.PC.BL.Locking
{
    /// <summary>
    /// Represents all possible locking statuses in the system.
    /// </summary>
    public enum LockStatus
    {
        /// <summary>
        /// Entity is unlocked.
        /// </summary>
        UNLOCKED,

        /// <summary>
        /// Entity is locked by the user logged into the system.
        /// </summary>
        LOCKED_BY_ME,

        /// <summary>
        /// Entity is locked by a another user.
        /// </summary>
        LOCKED_BY_OTHER
    }

    /// <summary>
    /// Represents the API for managing locks.
    /// </summary>
    /// <typeparam name="TEntity">
    /// The query object the locking is performed on.
    /// </typeparam>
    public interface ILockableEntityBL<TEntity> where TEntity : IEntity
    {
        /// <summary>
        /// Attempts to lock the specified entity.
        /// </summary>
        /// <param name="id">
        /// The entity Id.
        /// </param>
        /// <returns>
        /// An object containing the lock status and the entity.
        /// </returns>
        LockResult<TEntity> Lock(int id);

        /// <summary>
        /// Determines the lock status of a specified entity.
        /// </summary>
        /// <param name="id">
        /// The entity Id.
        /// </param>
        /// <returns>
        /// The lock status of the queried entity.
        /// </returns>
        LockStatus GetLockStatus(int id);

        /// <summary>
        /// Attempts to unlock the entity.
        /// </summary>
        /// <param name="id">
        /// The id of the entity.
        /// </param>
        void UnLock(int id);
    }
}
