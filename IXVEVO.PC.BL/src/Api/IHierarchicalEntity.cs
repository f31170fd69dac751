namespace IXVEVO.PC.BL.Api
{
    /// <summary>
    /// Base interface for entities that should be viewed in a hierarchical structure.
    /// </summary>
    public interface IHierarchicalEntity : INamedEntity
    {
        /// <summary>
        /// Gets/Sets the parent id.
        /// </summary>
        int Parent { get; set; }
    }
}
