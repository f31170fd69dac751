namespace IXVEVO.PC.BL.Api
{
    /// <summary>
    /// Base interface for all entities.
    /// </summary>
    public interface IEntity
    {
        /// <summary>
        /// Get/Sets the entity id.
        /// </summary>
        int ID { get; set; }
    }
}
