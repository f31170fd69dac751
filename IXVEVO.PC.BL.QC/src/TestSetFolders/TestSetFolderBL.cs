/*
 * Serves the "test-set-folders" collection by listing subfolders and performance test sets under a
 * folder and resolving a folder's full path through a server command. GetTestSetsFilter holds the
 * single condition used for test sets: subtype-id equal to the performance test-set value.
 * GetFilterKey keys that condition either on the test set itself or, for folder lookups, on the
 * related test set.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.TestSetFolders;
using IXVEVO.PC.BL.TestSets;
using System.Collections.Generic;
using System.Collections.Specialized;
using IXVEVO.PC.BL.QC.TestSets;

namespace IXVEVO.PC.BL.QC.TestSetFolders
{
    public class TestSetFolderBL : QC.Api.EntityBL<ITestSetFolder, TestSetFolder>, ITestSetFolderBL
    {
        public TestSetFolderBL()
            : base("test-set-folders")
        {
        }

        private string GetFilterKey(bool crossFilter, string field)
        {
            if (!crossFilter)
                return field;

            // Cross keys prefix the field with "test-set.", so "subtype-id" becomes
            // "test-set.subtype-id".
            return string.Format("{0}.{1}", "test-set", field);
        }

        private Filter GetTestSetsFilter(bool crossFilter)
        {
            string key = this.GetFilterKey(crossFilter, "subtype-id");
            NameValueCollection query = new NameValueCollection();
            // string.Format with "{0}" yields the value unchanged and without quotes, unlike the
            // quoted values built in ResourceBL.
            query.Add(key, string.Format("{0}", "hp.pc.test-set.performance"));


            return new Filter() {Query = query};
        }

        public IList<ITestSetFolder> GetChildFolders(int id)
        {
            // No filter is passed here, unlike GetAllChildFolders, which goes through
            // GetChildrenHierarchical with an empty filter.
            return GetChildren<ITestSetFolder, TestSetFolder>(id);
        }

        /// <summary>
        /// Uses an empty filter, so all child folders are returned regardless of the test sets
        /// they contain.
        /// </summary>
        public IList<ITestSetFolder> GetAllChildFolders(int id)
        {
            Filter filter = new Filter() {Query = new NameValueCollection()};
            return GetChildrenHierarchical<ITestSetFolder, TestSetFolder>(id, filter);
        }

        public IList<ITestSetFolder> GetPcTestSetsChildFolders(int id)
        {
            Filter filter = GetTestSetsFilter(true);
            return GetChildrenHierarchical<ITestSetFolder, TestSetFolder>(id, filter);
        }

        public IList<ITestSet> GetChildTestSets(int id)
        {
            Filter filter = GetTestSetsFilter(false);
            return GetChildren<ITestSet, QC.TestSets.TestSet>(id, "test-sets", filter);
        }


        public IInfo GetFullPath(int id)
        {
            IInfo info = BLRegistry.Resolve<IInfo>();
            // Same command pattern as TestFolderBL.GetFullPath, using the test-set folder command
            // name.
            Execute("gettestsetfolderfulltreepath", id: id, input: null, output: info);

            return info;
        }
    }
}
