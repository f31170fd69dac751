namespace IXVEVO.PC.BL.AssetRelations
{
    /// <summary>
    /// Realted Deleted Type
    /// </summary>
    public enum RelatedDeletedType
    {
        /// <summary>
        /// Members use default numbering from 0, so reordering them changes their numeric values.
        /// </summary>
        TEST,
        RESOURCES,
        TOPOLOGY
    }
}
