/*
 * Serves the "test-folders" collection: it lists subfolders, tests and scripts under a folder,
 * resolves a folder's full path through a server command, and maps a path string back to a folder
 * id. Test and script lookups take filters from TestBL, using cross filters for folders and plain
 * filters for the tests themselves. GetIdByFullPath walks the path with Get and then
 * GetChildFolders, one level per path part.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.TestFolders;
using IXVEVO.PC.BL.Tests;
using System;
using System.Collections.Generic;
using System.IO;

namespace IXVEVO.PC.BL.QC.TestFolders
{
    public class TestFolderBL : IXVEVO.PC.BL.QC.Api.EntityBL<ITestFolder, TestFolder>, ITestFolderBL
    {

        public TestFolderBL()
            : base("test-folders")
        {
        }

        /// <summary>
        /// Overrides the base Get to request only the id, name and parent id fields.
        /// GetIdByFullPath uses this as its starting list.
        /// </summary>
        public override IList<ITestFolder> Get()
        {
            Filter filter = new Filter();
            filter.Fields = new string[] { "id", TestFolder.NAME, PARENT_ID };

            return GetByQuery(filter.ToString(), true);

         }

        protected IList<ITest> GetChildTests(int id, Filter filter)
        {
            return GetChildren<ITest,QC.Tests.Test>(id, "tests", filter);
        }

        public IList<ITestFolder> GetChildFolders(int id)
        {
            Filter filter = new Filter();
            SetSortOrder(filter);

            return GetChildren<ITestFolder, TestFolder>(id, filter);
        }

        public IList<ITestFolder> GetChildScriptsFolders(int id)
        {
            // The cross-filter form from TestBL is used because folders, not tests, are returned.
            Filter filter = QC.Tests.TestBL.GetScriptsFilter(crossFilter:true);
            SetSortOrder(filter);
            return GetChildrenHierarchical<ITestFolder, TestFolder>(id, filter);
        }

        /// <summary>
        /// Replaces any sorting already on the filter with a single ascending sort by name.
        /// </summary>
        private void SetSortOrder(Filter filter)
        {
            Filter.Sort nameSort = new Filter.Sort() {Field = "name", Order = Filter.Sort.Direction.ASC};
            List <Filter.Sort> sorts= new List<Filter.Sort>(){nameSort};
            filter.Sorting = sorts;
        }

        public IList<ITest> GetChildScripts(int id)
        {
            // Uses the plain script filter, with the same name sort that SetSortOrder applies,
            // built inline.
            Filter filter =  QC.Tests.TestBL.GetScriptsFilter(false);
            Filter.Sort nameSort = new Filter.Sort(){Field = "name", Order = Filter.Sort.Direction.ASC};
            List<Filter.Sort> sorts = new List<Filter.Sort>() { nameSort };
            filter.Sorting = sorts;

            return GetChildren<ITest, QC.Tests.Test>(id, "tests", filter);
        }

        public IList<ITestFolder> GetChildTestFolders(int id)
        {
            Filter filter = QC.Tests.TestBL.GetTestsFilter(crossFilter:true);
            return GetChildrenHierarchical<ITestFolder, TestFolder>(id, filter);
        }

        public IList<ITest> GetChildTests(int id)
        {
            Filter filter = QC.Tests.TestBL.GetTestsFilter(false);
            return GetChildren<ITest, QC.Tests.Test>(id, "tests", filter);
        }

        public IInfo GetFullPath(int id)
        {
            // The IInfo is resolved from BLRegistry and filled by the "gettestfolderfulltreepath"
            // command, which sends no input.
            IInfo info = BLRegistry.Resolve<IInfo>();
            Execute("gettestfolderfulltreepath", id: id, input: null, output: info);

            return info;
        }
        
        public int GetIdByFullPath(string fullPath)
        {
            // Matching is case-insensitive because the path and each folder name are lowercased.
            // The path splits on Path.DirectorySeparatorChar, so "Subject\Perf" on Windows gives
            // "subject" and then "perf".
            fullPath = fullPath.ToLower();
            string[] parts = fullPath.Split(Path.DirectorySeparatorChar);
            IList<ITestFolder> allFolders = Get();
            bool found = false;
            int testFolderId = -1;
            for(int i=0; i<parts.Length; i++)
            {
                // The first part is matched against the list from Get, and each later part against
                // the children of the previous match. The first folder with an equal name wins.
                foreach(ITestFolder folder in allFolders)
                {
                    if(folder.Name.ToLower().Equals(parts[i]))
                    {
                        found = true;
                        testFolderId = folder.ID;
                        break;
                    }
                }

                if (!found)
                {
                    // Any part that finds no match ends the walk with -1.
                    return -1;
                }
                else
                {
                    found = false;
                    allFolders = GetChildFolders(testFolderId);
                }
            }

            return testFolderId;
        }
    }
}
