/*
 * Base of resource entities: hierarchical, sub-typed and versioned, with creator, dates and a
 * VerStamp int.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Versions;
using System;

namespace IXVEVO.PC.BL.Resources
{
    // Enriched interfaces of base resource entity
    //
    public interface IResource : IHierarchicalEntity, ISubTypeEntity, IVersionedEntity
    {
        string CreatedBy { get; set; }
        DateTime CreationDate { get; set; }
        string Description { get; set; }
        string LocationType { get; set; }
        /// <summary>
        /// LastModified is nullable, while CreationDate is not.
        /// </summary>
        DateTime? LastModified { get; set; }
        int VerStamp { get; set; }
    }
}
