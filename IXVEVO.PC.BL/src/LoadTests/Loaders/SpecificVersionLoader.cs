/*
 * Loads one stored version of a load test. The test record and its asset relations are read by ID
 * and version, while child scripts, monitor profiles and monitors over firewall are fetched by the
 * server IDs in the relation maps that the base Load has already filled. GetAssetRelations keeps
 * the relations it returns, and GetDeletedAssetRelations builds deleted-asset entries from the
 * broken ones, so it must run after GetAssetRelations, as Load does.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.AssetRelations;
using System.Linq;
using IXVEVO.PC.BL.DeletedAssetsInfo;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.Tests;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.LoadTests.Loaders
{
    /// <summary>
    /// Retrieves a specific load test entity.
    /// </summary>
    internal class SpecificVersionLoader : Loader
    {
        private readonly int _version;
        /// <summary>
        /// Set by GetAssetRelations and read by GetDeletedAssetRelations, which returns an empty
        /// list while this is null.
        /// </summary>
        private IList<IAssetRelation> _assetRelations;

        /// <param name="id">Primary ID of the load test to be retrieved</param>
        /// <param name="version">The version of the load test to be retrieved</param>
        public SpecificVersionLoader(int id, int version, LtomRetrieveOptions retrieveOptions)
            : base(id, retrieveOptions)
        {
            _version = version;
        }

        protected override IList<IAssetRelation> GetAssetRelations()
        {
            // Relations are read for the same version as the record, then kept for
            // GetDeletedAssetRelations.
            _assetRelations = _testBL.GetAssetRelations(_id, _version);
            return _assetRelations;
        }

        protected override IList<IMonitorProfile> GetChildMonitorProfiles(bool withResourceData)
        {
            IList<IMonitorProfile> childMps;
            // The map is null until Load builds it and may be empty; either way no service call is
            // made and an empty list is returned.
            if (_assetRelationsToMps != null && _assetRelationsToMps.Values.Count > 0)
            {
                IMonitorProfileBL monitorProfileBL = BLRegistry.Resolve<IMonitorProfileBL>();
                // Values are server IDs; if several relations share one, that ID appears more than
                // once in the request.
                childMps = monitorProfileBL.GetByIds(_assetRelationsToMps.Values.ToList());
            }
            else
            {
                childMps = new List<IMonitorProfile>();
            }
            return childMps;
        }

        protected override IList<IMonitorOverFirewall> GetChildOfwMonitors()
        {
            IList<IMonitorOverFirewall> childOfwMonitors;
            // Same guard as for monitor profiles, applied to the monitor-over-firewall map.
            if (_assetRelationsToMofws != null && _assetRelationsToMofws.Values.Count > 0)
            {
                IMonitorOverFirewallBL monitorOverFirewallBL = BLRegistry.Resolve<IMonitorOverFirewallBL>();
                childOfwMonitors = monitorOverFirewallBL.GetByIds(_assetRelationsToMofws.Values.ToList());
            }
            else
            {
                childOfwMonitors = new List<IMonitorOverFirewall>();
            }
            return childOfwMonitors;
        }

        protected override IList<ITest> GetChildTests()
        {
            IList<ITest> childScripts;
            // Script IDs come from the TEST relation map; an unset or empty map returns an empty
            // list without a service call.
            if (_assetRelationsToScripts != null && _assetRelationsToScripts.Values.Count > 0)
            {
                ITestBL scriptBL = BLRegistry.Resolve<ITestBL>();
                childScripts = scriptBL.GetByIds(_assetRelationsToScripts.Values.ToList());
            }
            else
            {
                childScripts = new List<ITest>();
            }

            return childScripts;
        }

        /// <summary>
        /// For this version, deleted assets are inferred from broken relations. Since no name is
        /// stored, the asset name is the related ID as a string, and the asset type is the
        /// relation's RelatedType string, a RESOURCE relation giving the RESOURCES type Load looks
        /// deleted resources up by.
        /// </summary>
        protected override IList<IDeletedAssetInfo> GetDeletedAssetRelations()
        {
            var deletedAssets = new List<IDeletedAssetInfo>();
            if (_assetRelations != null)
            {
                // Only relations flagged IsBroken produce entries, each on a fresh
                // IDeletedAssetInfo resolved from the registry.
                foreach (var relatedResource in _assetRelations.Where(assetRelation => assetRelation.IsBroken))
                {
                    var deletedAsset = BLRegistry.Resolve<IDeletedAssetInfo>();
                    deletedAsset.ID = relatedResource.RelatedID;
                    deletedAsset.AssetName = relatedResource.RelatedID.ToString();
                    // A RESOURCE relation with RelatedID 57 gives type RESOURCES and name "57",
                    // which Load's monitor lookups match by ID; other relations keep their
                    // RelatedType text as the type.
                    deletedAsset.AssetType = string.Equals(relatedResource.RelatedType, RelatedType.RESOURCE.ToString(), System.StringComparison.OrdinalIgnoreCase)
                        ? RelatedDeletedType.RESOURCES.ToString() : relatedResource.RelatedType;
                    deletedAssets.Add(deletedAsset);
                }
            }

            return deletedAssets;
        }

        protected override ITest GetTest()
        {
            // Reads the record of the requested version, whose CLOB and Errors fields Load
            // deserializes.
            return _testBL.Get(_id, _version);
        }
    }
}
