/*
 * Describes a result as a named entity; RunId and LastModified are strings here.
 */
using IXVEVO.PC.BL.Api;
using System;

namespace IXVEVO.PC.BL.Results
{
    // Enriched interfaces of base result entity
    //
    public interface IResult : INamedEntity
    {
        string RunId { get; set; }
        string Type { get; set; }
        string ModifiedBy { get; set; }
        string LastModified { get; set; }
    }
}
