/*
 * Declares a hierarchical folder of test sets with a last-modified time and a description.
 */
using System;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.TestSets;

namespace IXVEVO.PC.BL.TestSetFolders
{
    public interface ITestSetFolder : IHierarchicalEntity
    {
        DateTime LastModified { get; set; }

        String Description { get; set; }
    }
}
