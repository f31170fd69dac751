/*
 * Data object for a test instance. TestSetId and TestId bind "cycle-id" and "test-id", Responsible
 * binds "owner", and Test is a related entity declared with RelationName "test" and type
 * Tests.Test.
 */
using IXVEVO.PC.BL.TestInstances;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.Rest.SerializationAttributes;

namespace IXVEVO.PC.BL.QC.TestInstances
{
    public class TestInstance : QC.Api.IdResource, ITestInstance
    {
        public const string LAST_MODIFIED = "last-modified";
        public const string RESPONSIBLE = "owner";
        public const string TEST_ID = "test-id";
        public const string TEST_STATUS = "status";
        /// <summary>
        /// The test set is stored in "cycle-id" and the responsible user in "owner". GetByTestSet
        /// in TestInstanceBL queries "cycle-id".
        /// </summary>
        public const string TEST_SET_ID = "cycle-id";
        public const string RESOURCE_TYPE = "subtype-id";

        public TestInstance()
            : base("test-instance")
        {
        }

        [FieldName("cycle-id")]
        public int TestSetId { get; set; }

        [FieldName("test-id")]
        public int TestId { get; set; }

        [FieldName("owner")]
        public string Responsible { get; set; }

        [FieldName("last-modified")]
        public string LastModified { get; set; }

        [FieldName("subtype-id")]
        public string SubtypeId { get; set; }

        [FieldName("status")]
        public string TestStatus { get; set; }

        [RelationName("test", typeof(Tests.Test))]
        public ITest Test { get; set; }
    }
}
