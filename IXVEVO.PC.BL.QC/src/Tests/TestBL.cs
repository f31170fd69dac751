/*
 * Business-logic service for tests, bound to the "tests" collection, combining REST queries, named
 * server commands and repository downloads. Header and listing queries build NameValueCollection
 * filters on subtype, service-test mode and a last-modified range, and share one field list.
 * DownloadTest fetches a test through the repository service. It uses the cached path for an
 * unversioned test not checked out by the current user and a direct download otherwise, then
 * resolves the local folder and fails if it is missing. Relation lookups return linked monitor
 * profiles, monitors over firewall, tests, topologies and suffix-addressed sub-resources.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.QC.MonitorProfiles;
using IXVEVO.PC.BL.QC.MonitorsOverFirewall;
using IXVEVO.PC.BL.QC.Resources;
using IXVEVO.PC.BL.QC.Topologies;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.BL.QC.Version;
using IXVEVO.PC.BL.Repository;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.BL.Versions;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using System.IO;
using IXVEVO.PC.BL.UserAssets;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.QC.UserAssets;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.LoadTestDemands;
using IXVEVO.PC.BL.QC.LoadTestDemands;

namespace IXVEVO.PC.BL.QC.Tests
{
    public class TestBL : RelatedEntityBL<ITest, Test>, ITestBL
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(TestBL));
        public const String ENTITY_NAME = "test"; 

        /// <summary>
        /// Passed unchanged to every repository download in this class, so DownloadScript and
        /// DownloadTest fetch with the same filter value.
        /// </summary>
        private const int SCRIPT_BIT_FILTER = 6;

        public const String TESTS_TYPE = "tests";

        public TestBL()
            : base(TESTS_TYPE)
        {
        }

        /// <summary>
        /// Runs the named server command for the given id with no input or output payload.
        /// </summary>
        public void AfterSaveLoadTest(int id)
        {
            this.Execute("afterSaveLoadTest",null,null, id);
        }

        /// <summary>
        /// Unzips the test into a fresh GUID-named folder under the product temp directory, then
        /// moves the resulting content directory to localPath\name, replacing any existing folder
        /// there. For example, localPath C:\out and name s1 give C:\out\s1. If the move fails, the
        /// error is logged with existence checks and session context and then rethrown. In that
        /// case the temp unzip folder stays, because cleanup runs only after a successful move.
        /// </summary>
        public void DownloadScript(int id, string name, string localPath)
        {
            string productTempPath = IXVEVO.PC.Common.Configuration.LocalInstallation.GetProductTempDirectoryPath();

            // Plain concatenation, so the product temp path must already end with a separator for
            // TempFiles to sit inside it.
            string tempFileDirectory = productTempPath + "TempFiles";
            if (!Directory.Exists(tempFileDirectory))
            {
                Directory.CreateDirectory(tempFileDirectory);
            }
            // A new GUID on each call keeps separate downloads from unzipping into the same
            // folder.
            var baseUnzipPath = tempFileDirectory + Path.DirectorySeparatorChar + Guid.NewGuid();
            _logger.Debug(() => { return String.Format("DownloadScript with baseUnzipPath={0} name={1} id={2} localPath={3}", baseUnzipPath, name, id, localPath); });
            var dirPath = this.DownloadUnzippedEntity(IXVEVO.PC.BL.Repository.RepositoryType.test, id, tempFileDirectory, baseUnzipPath, SCRIPT_BIT_FILTER);
            var localDirPath = Path.Combine(localPath, name);

            // The recursive delete removes all previous content at the target, so existing files
            // there are lost.
            if (Directory.Exists(localDirPath)) //avoid exception in move if dir exists
                Directory.Delete(localDirPath, true);
            _logger.Debug(String.Format("Moving diretory from {0} to {1}", dirPath, localDirPath));
            try
            {
                Directory.Move(dirPath, localDirPath);
            }
            catch (Exception)
            {
                _logger.Error(String.Format("Failed to move diretory from {0} to {1} ,source exists={2}, target exists = {3}, Context: D={4} P={5} U={6}",
                    dirPath, 
                    localDirPath, 
                    Directory.Exists(dirPath), 
                    Directory.Exists(Path.GetDirectoryName(localDirPath)), 
                    AppContext.Current.Domain,
                    AppContext.Current.Project,
                    AppContext.Current.UserName));
                throw;
            }
            // Reached only after a successful move, and removes whatever is left of this call's
            // unique unzip folder.
            if (Directory.Exists(baseUnzipPath))
                Directory.Delete(baseUnzipPath, true);
        }

        /// <summary>
        /// Loads the test, at a specific version when one is requested, and downloads its content.
        /// The returned Path comes from the history layout for a versioned request and from the
        /// repository's path lookup otherwise. A missing folder raises PCException.
        /// </summary>
        public RepositoryItemInfo DownloadTest(RepositoryOperationSettings operationSettings)
        {
            _logger.Entry("DownloadTest");
            ITest test;
            test = operationSettings.Version.HasValue ? Get(operationSettings.EntityId, operationSettings.Version.Value) : Get(operationSettings.EntityId);

            var rm = BLRegistry.Resolve<IRepositoryBL>();
            Action<int, string> afterDownloadAndUnzipAction = null;
            // A post-unzip hook is attached only for tests that TestHelper classifies this way;
            // other tests download with a null action.
            var downloadingAVuGenScript = TestHelper.IsVugenScript(test);
            if (downloadingAVuGenScript)
            {
                // Normalizes the .usr file name. It looks in repositoryPath\test\scriptId\, and if
                // that folder is missing, falls back to the folder of the first .usr found
                // anywhere under the repository path. When exactly one .usr is there, it is
                // renamed to scriptId.usr, so script 42 with login.usr ends up as 42.usr. Zero or
                // several .usr files are left untouched.
                afterDownloadAndUnzipAction = (scriptId, scriptRepositoryPath) =>
                {
                    try
                    {
                        var scriptFolderPath = String.Format("{0}\\{1}\\{2}\\", scriptRepositoryPath,Tests.TestBL.ENTITY_NAME, scriptId); 
                        var scriptDir = new DirectoryInfo(scriptFolderPath);
                        if (!scriptDir.Exists)
                        {
                            // If no .usr exists anywhere, scriptDir still points at the missing
                            // folder. GetFiles below then throws DirectoryNotFoundException, which
                            // becomes ScriptMissingContentException.
                            var filesUSR = Directory.GetFiles(scriptRepositoryPath, "*.usr", SearchOption.AllDirectories);
                            if (filesUSR != null && filesUSR.Length > 0)
                                scriptDir = new DirectoryInfo(Path.GetDirectoryName(filesUSR[0]));
                        }
                        var files = scriptDir.GetFiles("*.usr");
                        if (files.Length == 1)
                        {
                            var file = files[0];
                            if (file.Name != String.Format("{0}.usr", scriptId))
                                file.MoveTo(String.Format("{0}\\{1}.usr", file.DirectoryName, scriptId));
                        }
                    }
                    catch (DirectoryNotFoundException)
                    {
                        throw new ScriptMissingContentException("Script content is missing. Usr was not found in script's folder.", new List<int>() { scriptId });
                    }
                };
            }

            RepositoryItemInfo downloadedTestInfo = new RepositoryItemInfo();
            // A versioned request or a test checked out by the current user bypasses the cache, so
            // these cases always use the direct download.
            downloadedTestInfo.IsCached = !operationSettings.Version.HasValue && !test.IsCheckedOutByMe();
            if (downloadedTestInfo.IsCached)
            {
                downloadedTestInfo.RootPath = rm.DownloadCachedEntity<ITest>(this, operationSettings, test.VerStamp, IXVEVO.PC.BL.Repository.RepositoryType.test, SCRIPT_BIT_FILTER, afterDownloadAndUnzipAction);
            }
            else
            {
                downloadedTestInfo.RootPath = rm.DownloadEntity<ITest>(this, operationSettings, SCRIPT_BIT_FILTER, afterDownloadAndUnzipAction);
            }

            if (operationSettings.Version.HasValue)
            {
                downloadedTestInfo.Path = LocateVcEntityFolder(downloadedTestInfo.RootPath, operationSettings.EntityId, operationSettings.Version.Value);
            }
            else
            {
                downloadedTestInfo.Path = rm.GetPath(operationSettings.EntityId, IXVEVO.PC.BL.Repository.RepositoryType.test, downloadedTestInfo.RootPath);
            }

            // Both path branches are checked here, so an empty download surfaces as PCException
            // with session context.
            if (!Directory.Exists(downloadedTestInfo.Path))
            {
                throw new PCException(String.Format("Failed to download test - the test folder was downloaded empty - path: {0}, test id: {1}, project: {2}, domain: {3}, user: {4}", downloadedTestInfo.Path, operationSettings.EntityId, AppContext.Current.Project, AppContext.Current.Domain, AppContext.Current.UserName));
            }

            _logger.Exit("DownloadTest");
            return downloadedTestInfo;
        }

        /// <summary>
        /// Walks the downloaded layout root\hist\test\a\b\c\entityId\version and returns the full
        /// path of the version folder. The three middle levels are taken as the first subfolder at
        /// each depth, not matched by name. For example, test 17 version 3 resolves to
        /// root\hist\test\a\b\c\17\3. Single throws InvalidOperationException when a named folder
        /// is absent or duplicated, and indexing [0] throws when a level has no subfolders.
        /// </summary>
        public static string LocateVcEntityFolder(string repoRootPath, int entityId, int entityVersionNumber)
        {
            var repositoryRootFolder = new DirectoryInfo(repoRootPath);
            if (repositoryRootFolder.Exists == false)
            {
                throw new PCException(String.Format("Failed to download test - the test folder was downloaded empty - path: {0}, test id: {1}, project: {2}, domain: {3}, user: {4}", repositoryRootFolder.FullName, entityId, AppContext.Current.Project, AppContext.Current.Domain, AppContext.Current.UserName));
            }

            var hist = (from d in repositoryRootFolder.GetDirectories() where d.Name == "hist" select d).Single();
            if (hist.Exists == false)
            {
                throw new PCException(String.Format("Failed to download test - the test folder was downloaded empty - path: {0}, test id: {1}, project: {2}, domain: {3}, user: {4}", hist.FullName, entityId, AppContext.Current.Project, AppContext.Current.Domain, AppContext.Current.UserName));
            }

            var tests = (from d in hist.GetDirectories() where d.Name == TestBL.ENTITY_NAME select d).Single();
            if (tests.Exists == false)
            {
                throw new PCException(String.Format("Failed to download test - the test folder was downloaded empty - path: {0}, test id: {1}, project: {2}, domain: {3}, user: {4}", tests.FullName, entityId, AppContext.Current.Project, AppContext.Current.Domain, AppContext.Current.UserName));
            }

            DirectoryInfo guid = tests.GetDirectories()[0];
            guid = guid.GetDirectories()[0];
            guid = guid.GetDirectories()[0];
            
            if (guid.Exists == false)
            {
                throw new PCException(String.Format("Failed to download test - the test folder was downloaded empty - path: {0}, test id: {1}, project: {2}, domain: {3}, user: {4}", guid.FullName, entityId, AppContext.Current.Project, AppContext.Current.Domain, AppContext.Current.UserName));
            }

            var idDir = (from d in guid.GetDirectories() where d.Name == entityId.ToString() select d).Single();
            if (idDir.Exists == false)
            {
                throw new PCException(String.Format("Failed to download test - the test folder was downloaded empty - path: {0}, test id: {1}, project: {2}, domain: {3}, user: {4}", idDir.FullName, entityId, AppContext.Current.Project, AppContext.Current.Domain, AppContext.Current.UserName));
            }

            var versionDir = (from d in idDir.GetDirectories() where d.Name == entityVersionNumber.ToString() select d).Single();
            if (versionDir.Exists == false)
            {
                throw new PCException(String.Format("Failed to download test - the test folder was downloaded empty - path: {0}, test id: {1}, project: {2}, domain: {3}, user: {4}", versionDir.FullName, entityId, AppContext.Current.Project, AppContext.Current.Domain, AppContext.Current.UserName));
            }

            return versionDir.FullName;
        }

        /// <summary>
        /// Filters linked resources by the monitor-profile subtype and limits the fields returned.
        /// The blob field is added only when withResourceData is true, so it is fetched only on
        /// request.
        /// </summary>
        public IList<IMonitorProfile> GetChildMonitorProfiles(int id, bool withResourceData)
        {
            var filter = ResourceBL.CreateResourceTypeFilter(MonitorProfile.ResourceTypeValue, false);
            filter.Fields = new List<string>()
            {
                "id",
                "name",
                "subtype-id",
                "description",
                "ver-stamp",
            };
            if (withResourceData)
                filter.Fields.Add("pc-blob");

            return GetLinksByRelation<IMonitorProfile, MonitorProfile>(id, "resources", ENTITY_NAME, filter);
        }

        /// <summary>
        /// Uses the same relation and subtype filtering as GetChildMonitorProfiles, but with no
        /// field restriction.
        /// </summary>
        public IList<IMonitorOverFirewall> GetChildMonitorsOverFirewall(int id)
        {
            var filter = ResourceBL.CreateResourceTypeFilter(MonitorOverFirewall.ResourceTypeValue, false);
            return GetLinksByRelation<IMonitorOverFirewall, MonitorOverFirewall>(id, "resources", ENTITY_NAME, filter);
        }

        /// <summary>
        /// Relation lookups pass the target collection name and this entity's name, and no filter
        /// is applied here.
        /// </summary>
        public IList<ITest> GetChildTests(int id)
        {
            return GetLinksByRelation<ITest, Test>(id, TESTS_TYPE, ENTITY_NAME);
        }
        public IList<IXVEVO.PC.BL.Topologies.ITopology> GetChildTopologies(int id)
        {
            return GetLinksByRelation<ITopology, Topology>(id, "topologies", ENTITY_NAME);
        }

        /// <summary>
        /// Reads the sub-resource addressed by suffix under the given test id.
        /// </summary>
        public IList<ILoadTestDemand> GetDemands(int id)
        {
            return GetResourcesBySuffix<ILoadTestDemand, LoadTestDemand>(id, "load-test-demands");
        }

        public IList<IVersionInfo> GetTestVersionsHistory(int id)
        {
            return GetResourcesBySuffix<IVersionInfo, VersionInfo>(id, "versions");
        }

        /// <summary>
        /// The diagnostics info carries the two validation flags as the command input, and a
        /// separately resolved info receives the result.
        /// </summary>
        public IXVEVO.PC.BL.Commands.IInfo GetLoadTestLabValidity(int id, bool needsServerValidation, bool needsMediatorValidation)
        {
            IDiagnosticsInfo diagInfo = BLRegistry.Resolve<IDiagnosticsInfo>();
            diagInfo.NeedsServerValidation = needsServerValidation;
            diagInfo.NeedsMediatorValidation = needsMediatorValidation;
            IXVEVO.PC.BL.Commands.IInfo res = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();
            this.Execute("getLoadTestLabValidity", diagInfo, res, id);
            return res;
        }

        /// <summary>
        /// The header methods that call GetHeaders differ only in the subtype value they pass.
        /// </summary>
        public IList<ITest> GetScriptHeaders(DateRange filter)
        {
            return this.GetHeaders(filter, "DB-TEST");
        }

        public IList<ITest> GetQTPScriptHeaders(DateRange filter)
        {
            return this.GetHeaders(filter, "QUICKTEST_TEST");
        }

        public IList<ITest> GetJMeterScriptHeaders(DateRange filter)
        {
            return this.GetHeaders(filter, "JMETER-TEST");
        }

        /// <summary>
        /// Unlike GetHeaders, this also restricts service-test mode to DUAL_TEST or empty, the same
        /// condition GetScriptsFilter uses.
        /// </summary>
        public IList<ITest> GetSTHeaders(DateRange filter)
        {
            var fields = GetFields();

            NameValueCollection query = new NameValueCollection();
            query.Add(Test.RESOURCE_TYPE, "SERVICE-TEST");
            query.Add(Test.SERVICE_TEST_MODE, String.Format("{0} or \"\"", "DUAL_TEST"));
            // The range uses strict > and < operators on dates converted by DateUtils.ToJavaDate.
            String lastModifiedFilter = String.Format(">'{0}' AND <'{1}'", DateUtils.ToJavaDate(filter.Start), DateUtils.ToJavaDate(filter.End));
            query.Add(Test.LAST_MODIFIED, lastModifiedFilter);
            var f = new Filter()
                    {
                        Query = query,
                        Fields = fields,
                    };
            return this.Get(f, false);
        }

        public IList<ITest> GetTestHeaders(DateRange filter)
        {
            return this.GetHeaders(filter, "PERFORMANCE-TEST");
        }

        /// <summary>
        /// Passes top and 1 to the paged Get, sorted by last-modified descending so the newest
        /// tests come first. The total count out parameter is discarded.
        /// </summary>
        public IList<ITest> GetTopLatest(int top)
        {
            int total;
            return Get(top, 1, new Filter()
            {
                Fields = GetFields(),
                Query = Filter.BuildOrQuery(Test.RESOURCE_TYPE, new[] { "PERFORMANCE-TEST", "PERFORMANCE-TEST" }),
                Sorting = new Filter.Sort[] { new Filter.Sort() { Field = Test.LAST_MODIFIED, Order = Filter.Sort.Direction.DESC } }
            }, out total);
        }

        /// <summary>
        /// Indicates if the scpecified test does support versioning
        /// </summary>
        public bool IsSupportsVersioning(int id)
        {
            // The command answers in inf.Data, which FromQCBool converts to a bool.
            var inf = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();
            this.Execute("issupportvc", null, inf, id);
            return Rest.Serializers.SerializaitonHelper.FromQCBool(inf.Data);
        }

        /// <summary>
        /// Indicates if test of the specified type does support versioning
        /// </summary>
        public bool IsSupportsVersioning(string testType)
        {
            // The type name travels in a separate input info, and the command writes its answer to
            // inf.
            var inParams = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();
            inParams.Data = testType;

            IXVEVO.PC.BL.Commands.IInfo inf = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();

            this.Execute("istypesupportvc", inParams, inf);
            return Rest.Serializers.SerializaitonHelper.FromQCBool(inf.Data);
        }

        /// <summary>
        /// Returns true only for the four script subtypes. Any failure to load the test, including
        /// a missing entity, is reported as false, and unexpected errors are logged at debug level.
        /// </summary>
        public bool IsScriptExists(int scriptId)
        {
            try
            {
                ITest script = this.Get(scriptId);

                switch (script.ResourceType)
                {
                    case "DB-TEST":
                    case "QUICKTEST_TEST":
                    case "JMETER-TEST":
                    case "SERVICE-TEST":
                        return true;
                    default:
                        return false;
                }
            }
            catch (EntityNotFoundException)
            {
                return false;
            }
            catch (Exception ex)
            {
                _logger.Debug("Error occured", ex);
                return false;
            }
        }

        /// <summary>
        /// Counterpart of IsScriptExists for the performance-test subtype, with the same error
        /// handling: any failure returns false.
        /// </summary>
        public bool IsTestExists(int testId)
        {
            try
            {
                ITest test = this.Get(testId);

                if (test.ResourceType == "PERFORMANCE-TEST")
                {
                    return true;
                }

                return false;
            }
            catch (EntityNotFoundException)
            {
                return false;
            }
            catch (Exception ex)
            {
                _logger.Debug("Error occured", ex);
                return false;
            }
        }

        /// <summary>
        /// Combines a last-modified range and an exact subtype in one query, and restricts results
        /// to the shared header field list.
        /// </summary>
        private IList<ITest> GetHeaders(DateRange filter, String resourceType)
        {
            IList<String> fields = GetFields();

            NameValueCollection query = new NameValueCollection();
            String lastModifiedFilter = String.Format(">'{0}' AND <'{1}'", DateUtils.ToJavaDate(filter.Start), DateUtils.ToJavaDate(filter.End));
            query.Add(Test.LAST_MODIFIED, lastModifiedFilter);
            query.Add(Test.RESOURCE_TYPE, resourceType);
            var f = new Filter()
                    {
                        Query = query,
                        Fields = fields,
                    };

            return this.Get(f, false);
        }

        /// <summary>
        /// Builds a new list on every call, so callers may modify their copy. These are the fields
        /// returned by the header queries and GetTopLatest.
        /// </summary>
        private static IList<String> GetFields()
        {
            return new List<String>() { "id", Test.NAME, "owner", Test.LAST_MODIFIED, "protocol-type", "subtype-id", "working-mode", "vc-version-number", "check-out-user-name", "vc-status", "pc-sla-defined", "status", PARENT_ID,  Test.IS_VALID};
        }

        public IXVEVO.PC.BL.Commands.IInfo GetFullPath(int id)
        {
            IXVEVO.PC.BL.Commands.IInfo inf = BLRegistry.Resolve<IXVEVO.PC.BL.Commands.IInfo>();
            this.Execute("gettestfulltreepath", null, inf, id);

            return inf;
        }

        public IList<ITest> GetTestsRelatedToSpecificTopology(int topologyID)
        {
            // Double braces escape to literal braces in String.Format, so topology 5 yields
            // {to-test-from-topology-asset-usage-relation.to-endpoint-id[5]}.
            string query = string.Format("{{to-test-from-topology-asset-usage-relation.to-endpoint-id[{0}]}}", topologyID);
            return this.GetByQuery(query, false);
        }

        /// <summary>
        /// Returns assets instances data of the specified test
        /// </summary>
        /// <param name="testId">Test indentifier</param>
        /// <returns>List of instance</returns>
        public IList<IUserAsset> GetUserAssets(int testId)
        {
            return GetResourcesBySuffix<IUserAsset, UserAsset>(testId, "user-assets");
        }

        public IList<ITest> GetAllTests()
        {
            return this.Get(TestBL.GetTestsFilter(false), false);
        }

        /// <summary>
        /// Merges a caller query into the tests filter by text. Every closing brace in the rendered
        /// filter becomes a semicolon, and the first character of the caller's query is dropped.
        /// For example, if the filter renders as {subtype-id[X]} and the query is {name[a]}, the
        /// result is {subtype-id[X];name[a]}. The query must therefore start with an opening brace.
        /// </summary>
        public IList<ITest> GetTests(String query)
        {
            if (String.IsNullOrEmpty(query))
            {
                return GetAllTests();
            }
            query = TestBL.GetTestsFilter(false).ToString().Replace("}", ";") + query.Substring(1);
            return GetByQuery(query, false);
        }

        public IList<ITest> GetAllScripts()
        {
            return this.Get(TestBL.GetScriptsFilter(false),false);
        }

        /// <summary>
        /// A cross filter qualifies the field with the entity name, so subtype-id becomes
        /// test.subtype-id; otherwise the bare field name is returned.
        /// </summary>
        private static string GetFilterKey(bool crossFilter, string field)
        {
            if (!crossFilter) return field;

            return string.Format("{0}.{1}", ENTITY_NAME, field);
        }

        /// <summary>
        /// Matches any of the four script subtypes together with a service-test mode of DUAL_TEST
        /// or empty.
        /// </summary>
        public static Filter GetScriptsFilter(bool crossFilter)
        {
            var typeKeyword = GetFilterKey(crossFilter, Test.RESOURCE_TYPE);
            var scriptTypeQuery = new NameValueCollection();
            scriptTypeQuery.Add(typeKeyword, string.Format("{0} or {1} or {2} or {3}", "DB-TEST", "QUICKTEST_TEST", "SERVICE-TEST", "JMETER-TEST"));
            var serviceKeyword = GetFilterKey(crossFilter, Test.SERVICE_TEST_MODE);
            scriptTypeQuery.Add(serviceKeyword, string.Format("{0} or \"\"", "DUAL_TEST"));

            return new Filter()
            {
                Query = scriptTypeQuery,
            };
        }

        /// <summary>
        /// Matches only the performance-test subtype. GetAllTests and GetTests use the non-cross
        /// form.
        /// </summary>
        public static Filter GetTestsFilter(bool crossFilter)
        {
            var typeKeyword = GetFilterKey(crossFilter, Test.RESOURCE_TYPE);
            var testTypeQuery = new NameValueCollection();
            testTypeQuery.Add(typeKeyword, "PERFORMANCE-TEST");

            return new Filter()
            {
                Query = testTypeQuery
            };
        }

    }
    
    
}
