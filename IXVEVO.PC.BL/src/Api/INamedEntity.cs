namespace IXVEVO.PC.BL.Api
{
    /// <summary>
    /// Base interface for entities that have a name.
    /// </summary>
    public interface INamedEntity : IEntity
    {
        /// <summary>
        /// Gets/Sets the entity name.
        /// </summary>
        string Name { get; set; }
    }
}
