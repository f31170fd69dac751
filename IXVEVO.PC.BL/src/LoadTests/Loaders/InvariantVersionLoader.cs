/*
 * Implements the base Loader's retrieval hooks for a single test by forwarding each request to
 * `_testBL` with the stored `_id`. The shared state (`_id`, `_testBL`) is inherited from Loader.
 * The loader fetches nothing itself and adds no caching or filtering.
 */
using System.Collections.Generic;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.DeletedAssetsInfo;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.Tests;

namespace IXVEVO.PC.BL.LoadTests.Loaders
{
    internal class InvariantVersionLoader : Loader
    {
        /// <summary>
        /// Both arguments go unchanged to the base constructor, which holds the id later used by
        /// every override here.
        /// </summary>
        public InvariantVersionLoader(int id, LtomRetrieveOptions retrieveOptions)
                    : base(id, retrieveOptions)
        {
        }

        protected override IList<IAssetRelation> GetAssetRelations()
        {
            return _testBL.GetAssetRelations(_id);
        }

        /// <summary>
        /// `withResourceData` is passed straight through, so any extra resource loading depends
        /// entirely on `_testBL`.
        /// </summary>
        protected override IList<IMonitorProfile> GetChildMonitorProfiles(bool withResourceData)
        {
            return _testBL.GetChildMonitorProfiles(_id, withResourceData);
        }

        protected override IList<IMonitorOverFirewall> GetChildOfwMonitors()
        {
            return _testBL.GetChildMonitorsOverFirewall(_id);
        }

        protected override IList<ITest> GetChildTests()
        {
            return _testBL.GetChildTests(_id);
        }

        protected override IList<IDeletedAssetInfo> GetDeletedAssetRelations()
        {
            return _testBL.GetDeletedAssetRelations(_id);
        }

        /// <summary>
        /// Returns whatever `_testBL.Get` yields for `_id`, without any check here.
        /// </summary>
        protected override ITest GetTest()
        {
            return _testBL.Get(_id);
        }
    }
}
