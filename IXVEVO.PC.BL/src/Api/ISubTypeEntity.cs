namespace IXVEVO.PC.BL.Api
{

    /// <summary>
    /// Entity is divisible to subtypes
    /// </summary>
    public interface ISubTypeEntity
    {
        /// <summary>
        /// Get/Set the resource type
        /// </summary>
        string ResourceType { get; set; }
    }
}
