/*
 * Data object for a test set folder, binding Name, Parent, LastModified and Description to "name",
 * "parent-id", "last-modified" and "description". LastModified is a non-nullable DateTime.
 */
using System;
using IXVEVO.PC.BL.TestSetFolders;
using IXVEVO.PC.BL.TestSets;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.TestSetFolders
{
    public class TestSetFolder : QC.Api.NamedResource, ITestSetFolder
    {
        public TestSetFolder()
            : base("test-set-folder")
        {
        }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("parent-id")]
        public int Parent { get; set; }

        [FieldName("last-modified")]
        public DateTime LastModified { get; set; }

        [FieldName("description")]
        public string Description { get; set; }
    }
}
