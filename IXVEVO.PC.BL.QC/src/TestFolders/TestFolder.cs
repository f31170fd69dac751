/*
 * Data object for a test folder, binding Name to "name" and Parent to "parent-id". NAME is used in
 * TestFolderBL's field list.
 */
using System.CodeDom;
using IXVEVO.PC.BL.TestFolders;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.TestFolders
{
    public class TestFolder : QC.Api.NamedResource, ITestFolder
    {
        public const string NAME = "name";

        public TestFolder()
            : base("test-folder")
        {

        }

        [FieldName("name")]
        public override string Name { get; set; }

        [FieldName("parent-id")]
        public int Parent { get; set; }
    }
}
