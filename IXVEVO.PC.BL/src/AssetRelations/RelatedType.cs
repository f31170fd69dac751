using System;

namespace IXVEVO.PC.BL.AssetRelations
{
    /// <summary>
    /// Related Type
    /// </summary>
    public enum RelatedType
    {
        /// <summary>
        /// Members use default numbering from 0, so reordering them changes their numeric values.
        /// </summary>
        TEST,
        RESOURCE,
        TOPOLOGY
    }
}
