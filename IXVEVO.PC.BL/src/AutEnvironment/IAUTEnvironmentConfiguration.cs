using IXVEVO.PC.BL.Api;

namespace IXVEVO.PC.BL.AutEnvironment
{
    /// <summary>
    /// AUT environment configuration.
    /// </summary>
    public interface IAUTEnvironmentConfiguration : IHierarchicalEntity, ISubTypeEntity
    {
        /// <summary>
        /// Gets/Sets the AUT ID.
        /// </summary>
        string AutId { get; set; }
    }
}
