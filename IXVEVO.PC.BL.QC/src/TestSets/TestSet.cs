/*
 * Models a test set entity and the business-logic service that reads it. TestSet exposes fields in
 * two ways: through FieldName-tagged auto-properties, or through the base indexer keyed by a field
 * name. TestSetBL is bound to the "test-sets" collection. It runs a named server command to get a
 * tree path and filters test sets by a fixed subtype value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.TestSets;
using  IXVEVO.PC.Rest.SerializationAttributes;
using IXVEVO.PC.BL.QC.Tests;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.RemoteExceptions;
namespace IXVEVO.PC.BL.QC.TestSets
{
    public class TestSet : NamedResource, ITestSet
    {
        public const String RESOURCE_TYPE = "subtype-id";
        public TestSet() : base("test-set") { }

        [FieldName("name")]
        public override String Name { get; set; }
        [FieldName("last-modified")]
        public DateTime LastModified { get; set; }
        [FieldName("parent-id")]
        public int Parent { get; set; }
        [FieldName("comment")]
        public String Comment { get; set; }
        /// <summary>
        /// This property is read and written through the base indexer rather than stored as an
        /// auto-property. Convert.ToString turns a null stored value into an empty string.
        /// </summary>
        public String ResourceType
        {
            get { return Convert.ToString(this[RESOURCE_TYPE]); }
            set { this[RESOURCE_TYPE] = value; }
        }

    }


    public class TestSetBL : EntityBL<ITestSet, TestSet>, ITestSetBL
    {
        public const String ENTITY_NAME = "test-set";
        public TestSetBL()
            : base("test-sets")
        {
        }

        /// <summary>
        /// The command fills the resolved info object in place, and that same object is returned,
        /// so callers read the path from it.
        /// </summary>
        public IXVEVO.PC.BL.Commands.IInfo GetFullPath(int id)
        {
            IXVEVO.PC.BL.Commands.IInfo inf = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();
            this.Execute("gettestsetfulltreepath", null, inf, id);

            return inf;
        }

        public IList<ITestSet> GetAllPCTestSets()
        {
            var nvc = new NameValueCollection();
            nvc.Add(TestSet.RESOURCE_TYPE, "hp.pc.test-set.performance");
            var filter = new Filter()
            {
                Query = nvc
            };
            return this.Get(filter, false);
        }
    }
}
