/*
 * Declares the business-logic contract for tests. It combines the related-entity, command,
 * versioning and locking contracts with test-specific members for downloads, child-entity lookups,
 * date-filtered header queries and existence checks. Most members take a test id, while header
 * queries take a DateRange and GetTopLatest takes a count. AfterSaveLoadTest is tied by its
 * description to running after a test update.
 */
using System.Collections.Generic;
using System.ComponentModel;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.Commands;
using IXVEVO.PC.BL.Locking;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.Repository;
using IXVEVO.PC.BL.Versions;
using System;
using IXVEVO.PC.Platform.Common;
using IXVEVO.PC.BL.UserAssets;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.BL.LoadTestDemands;

namespace IXVEVO.PC.BL.Tests
{
    /// <summary>
    /// Test operations including downloads, child lookups and header queries by date.
    /// </summary>
    public interface ITestBL : IRelatedEntityBL<ITest>, ICommandBL, IVersionedEntityBL, ILockableEntityBL<ITest>
    {
       [Description("Checkes if something has changed after save test and returns the result by adding the special attributes to info. This method should be called after calling update test!!")]
        void AfterSaveLoadTest(int id);

        /// <summary>
        /// Unlike DownloadTest, this returns nothing, so the caller names the target location
        /// through localPath.
        /// </summary>
        [Description("Downloads driver script")]
        void DownloadScript(int id, string name, string localPath);

        [Description("Downloads the test zip file and returns the downloaded file attributes ( LocalPath and size)")]
        RepositoryItemInfo DownloadTest(RepositoryOperationSettings operationSettings);

        /// <summary>
        /// Each child lookup below takes the parent test id and returns a list of the related
        /// entity type.
        /// </summary>
        [Description("Gets all the monitor profiles of the test")]
        IList<IMonitorProfile> GetChildMonitorProfiles(int id, bool withResourceData);

        [Description("Gets all the monitorsoverfirewall of the test")]
        IList<IMonitorOverFirewall> GetChildMonitorsOverFirewall(int id);

        IList<ITest> GetChildTests(int id);

        IList<ITopology> GetChildTopologies(int id);

        /// <summary>
        /// Demands are fetched per test id, like the child lookups.
        /// </summary>
        IList<ILoadTestDemand> GetDemands(int id);

        /// <summary>
        /// The two flags choose whether diagnostics server and mediator validation is included.
        /// </summary>
        IInfo GetLoadTestLabValidity(int id, bool needsDiagnosticsServerValidation, bool needsDiagnosticsMediatorValidation);

        /// <summary>
        /// Header queries return light records filtered by the date range, one per test kind.
        /// </summary>
        IList<ITest> GetScriptHeaders(DateRange filter);

        /// <summary>
        /// Same DateRange filter as GetScriptHeaders, with one method for each kind of test.
        /// </summary>
        IList<ITest> GetQTPScriptHeaders(DateRange filter);

        IList<ITest> GetJMeterScriptHeaders(DateRange filter);

        IList<ITest> GetSTHeaders(DateRange filter);

        IList<ITest> GetTestHeaders(DateRange filter);

        /// <summary>
        /// The int here is a count of tests to return, not an id as in the other int parameters.
        /// </summary>
        IList<ITest> GetTopLatest(int top);

        [Description("Checkes if test supports versioning")]
        bool IsSupportsVersioning(int id);

        /// <summary>
        /// Overload that decides from the type string only, with no lookup by id.
        /// </summary>
        [Description("Checkes if test supports versioning")]
        bool IsSupportsVersioning(string testType);

        [Description("Gets the full path of the test folder. The path has the format: /Project name/dir1/dir2")]
        IInfo GetFullPath(int id);
        /// <summary>
        /// Script and test existence have separate members, each taking its own id.
        /// </summary>
        [Description("Checks if script exists")]
        bool IsScriptExists(int scriptId);
        [Description("Checks if test exists")]
        bool IsTestExists(int testId);

       
        IList<ITest> GetAllTests();
        /// <summary>
        /// Takes a query string, unlike GetAllTests and GetAllScripts, which take no filter.
        /// </summary>
        IList<ITest> GetTests(String query);
        IList<ITest> GetAllScripts();
        [Description("Gets all tests related to specific topology")]
        IList<ITest> GetTestsRelatedToSpecificTopology(int topologyID);
        IList<IUserAsset> GetUserAssets(int testId);
        /// <summary>
        /// Returns version records for one test id, alongside the members inherited from
        /// IVersionedEntityBL.
        /// </summary>
        IList<IVersionInfo> GetTestVersionsHistory(int id);


    }

    

}
