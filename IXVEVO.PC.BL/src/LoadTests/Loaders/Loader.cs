/*
 * Builds an in-memory load test model for one test entity. It reads the test record and
 * deserializes its stored CLOB into a LoadTest. It then reattaches scripts, monitor profiles,
 * monitors over firewall and topology by matching the record's asset relations against entities
 * fetched by the inheriting class. Load runs a fixed order: relations are mapped into the four
 * protected dictionaries before the abstract child fetchers run, because inheritors read those
 * dictionaries to choose which IDs to fetch. Relations to entities missing on the server become
 * placeholders marked as not existing when the deleted-asset info names them.
 */
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.DeletedAssetsInfo;
using IXVEVO.PC.BL.LoadTests.Wrappers.Collections;
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.MonitorsOverFirewall;
using IXVEVO.PC.BL.NetworkProfiles;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.BL.Topologies;
using IXVEVO.PC.LTOM.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IXVEVO.PC.BL.LoadTests.Loaders
{
    /// <summary>
    /// A base class for retrieving a specific load test entity.
    /// Inheritors should implement: GetTest(), GetAssetRelations(), GetChildTests(), GetChildMonitorProfiles(bool).
    /// </summary>
    internal abstract partial class Loader
    {
        /// <summary>
        /// Format for the warning logged when an entity is in the load test but has no relation:
        /// {0} is the entity type name, {1} its ID and {2} its name.
        /// </summary>
        public const string MISSING_RELATION_FORMAT = "{0} found in LT , but it relation is missing. {0} UnqueID: {1}, {0} name: {2}";
        public const int MISSING_RELATED_ENTITY_ID = -1;
        protected readonly int _id;
        protected readonly LtomRetrieveOptions _retrieveOptions;
        protected readonly ITestBL _testBL;
        /// <summary>
        /// Static and shared by every loader instance, so the static helpers below can log through
        /// it.
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(LoadTestBL));
        /// <summary>
        /// The four relation maps are filled by Load right after GetAssetRelations; each key is the
        /// relation's Order and each value is the entity's ID on the server. They stay null until
        /// then, so inheritors reading them must check for null.
        /// </summary>
        protected Dictionary<int, int> _assetRelationsToScripts;
        protected Dictionary<int, int> _assetRelationsToMps;
        protected Dictionary<int, int> _assetRelationsToMofws;
        protected Dictionary<int, int> _assetRelationsToTopologies;

        protected abstract ITest GetTest();

        protected abstract IList<ITest> GetChildTests();

        protected abstract IList<IAssetRelation> GetAssetRelations();

        protected abstract IList<IDeletedAssetInfo> GetDeletedAssetRelations();

        protected abstract IList<IMonitorProfile> GetChildMonitorProfiles(bool withResourceData);

        protected abstract IList<IMonitorOverFirewall> GetChildOfwMonitors();

        protected Loader(int id, LtomRetrieveOptions retrieveOptions)
        {
            _id = id;
            _retrieveOptions = retrieveOptions;
            // Resolved once per loader; used here for the versioning check and by inheritors for
            // their record and relation fetches.
            _testBL = BLRegistry.Resolve<ITestBL>();
        }

        public LoadTest Load()
        {
            // The inheritor decides which record is read, for example a given stored version.
            var test = GetTest();

            // A record with no CLOB yields a bare model flagged as neither existing nor valid,
            // carrying only ID, name and versioning fields; no relations, monitors or errors are
            // loaded for it.
            if (string.IsNullOrEmpty(test.CLOB))
            {
                var loadTest = new LoadTest { ID = _id, Name = test.Name, IsLTExists = false, IsValid = false };

                FillVersioningFields(loadTest, test);

                return loadTest;
            }
            var ltom = DeserializeCLOB(test);

            // Relations must be read before GetDeletedAssetRelations and the child fetchers,
            // because inheritors may derive deleted assets from them and fetch children by the
            // maps built next.
            var allAssetRelations = GetAssetRelations();

            _assetRelationsToScripts = MapAssetRelationsToItemID(allAssetRelations, RelatedType.TEST);
            // RESOURCE relations cover both monitor profiles and monitors over firewall; the
            // condition string splits them into two separate maps.
            _assetRelationsToMps = MapAssetRelationsToItemID(allAssetRelations, RelatedType.RESOURCE, "PCMonitorProfileERI");
            _assetRelationsToMofws = MapAssetRelationsToItemID(allAssetRelations, RelatedType.RESOURCE, "PCMonitorOfwERI");
            _assetRelationsToTopologies = MapAssetRelationsToItemID(allAssetRelations, RelatedType.TOPOLOGY);

            var deletedRelatedAssetsInfo = GetDeletedAssetRelations();

            var childTests = GetChildTests();
            var scriptsMap = MapIDToItem(childTests);
            // Only deleted entries typed TEST are passed on for scripts.
            AddScriptsToLTOM(ltom, scriptsMap,
                    deletedRelatedAssetsInfo.Where(dr => dr.AssetType.Equals(RelatedDeletedType.TEST.ToString())).ToList(), _assetRelationsToScripts);

            //loads related monitor profiles, Ofw monitors and topology
            const LtomRetrieveOptions RETRIEVE_MONITORS_OPTIONS = LtomRetrieveOptions.MonitorProfilesWithData | LtomRetrieveOptions.MonitorProfilesWithoutData;
            // Monitors load only when exactly one of the two monitor flags is set. WithData alone
            // or WithoutData alone passes; with both set the masked value equals neither flag, and
            // with neither set it is zero, so monitors are skipped in both cases.
            if ((_retrieveOptions & RETRIEVE_MONITORS_OPTIONS) == LtomRetrieveOptions.MonitorProfilesWithData ||
                (_retrieveOptions & RETRIEVE_MONITORS_OPTIONS) == LtomRetrieveOptions.MonitorProfilesWithoutData)
            {
                bool withData = ((_retrieveOptions & RETRIEVE_MONITORS_OPTIONS) == LtomRetrieveOptions.MonitorProfilesWithData);

                var childMps = GetChildMonitorProfiles(withData);
                var childOfwMonitors = GetChildOfwMonitors();
                // Both monitor kinds receive the same RESOURCES deleted list; each loader matches
                // entries only by the server ID from its own relation map.
                LoadMonitorProfiles(childMps, ltom, deletedRelatedAssetsInfo.Where(dr => dr.AssetType.Equals(RelatedDeletedType.RESOURCES.ToString())).ToList(), _assetRelationsToMps);
                LoadOfwMonitorsData(childOfwMonitors, ltom, deletedRelatedAssetsInfo.Where(dr => dr.AssetType.Equals(RelatedDeletedType.RESOURCES.ToString())).ToList(), _assetRelationsToMofws);
            }
            //loads only the reference.
            if ((_retrieveOptions & LtomRetrieveOptions.TopologyWithoutData) == LtomRetrieveOptions.TopologyWithoutData)
            {
                // Called with withData false, so the topology service is asked for the entity
                // without its data.
                LoadTopology(ltom, _assetRelationsToTopologies, deletedRelatedAssetsInfo.Where(dr => dr.AssetType.Equals(RelatedDeletedType.TOPOLOGY.ToString())).ToList(), false);
            }

            //handles anomaly/ validation errors
            var validationErrors = Helper.DeSerializeFromCLOB<IXVEVO.PC.BL.LoadTests.Wrappers.ErrorsModel.ErrorsPersistenceModel>(test.Errors);
            // Errors come from the record's separate Errors field, not the CLOB, and are attached
            // only after all relations are resolved.
            IXVEVO.PC.BL.LoadTests.Wrappers.Collections.ValidationErrorsManger.AddValidationErrors(validationErrors, ltom);

            return ltom;
        }

        /// <summary>
        /// Walks the script relation map rather than the fetched scripts, so a script is placed
        /// only where a relation names its order ID. Found scripts are converted, attached to the
        /// groups by that order ID, and those groups are marked as having their script.
        /// </summary>
        private static void AddScriptsToLTOM(LoadTest loadTest, Dictionary<int, ITest> scriptsMap, IList<IDeletedAssetInfo> deletedScripts, Dictionary<int, int> assetRelationsToScripts)
        {
            _logger.Entry("AddScriptsToLTOM");

            Script itemForLTOM;
            IList<Group> linkedGroups;

            foreach (var relatedScript in assetRelationsToScripts)
            {
                //in case the script was deleted from the server
                if (!scriptsMap.ContainsKey(relatedScript.Value))
                {
                    // Nothing is attached for this relation here; HandleMissingScripts below gives
                    // the groups a placeholder when the deleted-asset info lists this ID.
                    _logger.Warn("Script exists in CLOB but is missing in server. Order ID: " + relatedScript.Value);

                    continue;
                }

                itemForLTOM = ScriptsManger.ConvertTestToLTScript(scriptsMap[relatedScript.Value]);
                GroupsManger.AddScript(loadTest.Groups, itemForLTOM, relatedScript.Key);

                linkedGroups = GroupsManger.GetByScriptUniqueID(loadTest.Groups, relatedScript.Key);
                foreach (var gr in linkedGroups)
                {
                    gr.IsScriptExists = true;
                }
            }

            // Deleted-script placeholders are applied before GroupsManger's own pass over the
            // groups.
            HandleMissingScripts(loadTest, deletedScripts, assetRelationsToScripts);
            GroupsManger.HandleMissingScriptRelations(loadTest.Groups);
            _logger.Exit("AddScriptsToLTOM");
        }

        /// <summary>
        /// Returns a map of asset relations to their related items ids
        /// Returns a dictionary where the key is the related item unique id, and the value is the related item id in the server
        /// </summary>
        /// <param name="assetRelationList">A set of IAssetRelations describing the suspected matches</param>
        /// <param name="relatedType">The asset relation type</param>
        private static Dictionary<int, int> MapAssetRelationsToItemID(ICollection<IAssetRelation> assetRelationList, RelatedType relatedType)
        {
            // Type is compared to the enum name ignoring case, so a relation typed "test" with
            // Order 3 and RelatedID 120 adds the entry 3 to 120 for RelatedType.TEST. Two matching
            // relations with the same Order make Add throw ArgumentException.
            var assetsRelations = new Dictionary<int, int>(assetRelationList.Count);

            foreach (var assetRelation in assetRelationList)
            {
                if (string.Compare(assetRelation.RelatedType, relatedType.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                {
                    assetsRelations.Add(assetRelation.Order, assetRelation.RelatedID);
                }
            }

            return assetsRelations;
        }

        /// <summary>
        /// Returns a map of asset relations to their related items ids, while taking into account the relation condition (MPs to RTSM)
        /// Returns a dictionary where the key is the related item unique id, and the value is the related item id in the server
        /// </summary>
        /// <param name="assetRelationList">A set of IAssetRelations describing the suspected matches</param>
        /// <param name="relatedType">The asset relation type</param>
        /// <param name="condition">the relation condition</param>
        private static Dictionary<int, int> MapAssetRelationsToItemID(ICollection<IAssetRelation> assetRelationList, RelatedType relatedType, string condition)
        {
            // Both type and Condition must match ignoring case; a RESOURCE relation with any other
            // condition is left out. Duplicate Order values throw here too.
            var assetsRelations = new Dictionary<int, int>(assetRelationList.Count);

            foreach (var assetRelation in assetRelationList)
            {
                if (string.Compare(assetRelation.RelatedType, relatedType.ToString(), StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(assetRelation.Condition, condition, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    assetsRelations.Add(assetRelation.Order, assetRelation.RelatedID);
                }
            }

            return assetsRelations;
        }

        /// <summary>
        /// Transform the an entity collection for a format that associates the entity ID with the entity
        /// Returns a dictionary where the key is related item id, and the value the related item itself
        /// </summary>
        /// <typeparam name="T">Load Test Related Entity</typeparam>
        /// <param name="items">Load Test Related Entity list</param>
        private static Dictionary<int, T> MapIDToItem<T>(ICollection<T> items) where T : IXVEVO.PC.BL.Api.IEntity
        {
            // Two items sharing an ID make Add throw ArgumentException, so each fetched list must
            // hold every ID at most once.
            var relatedItemMap = new Dictionary<int, T>(items.Count);
            foreach (var item in items)
            {
                relatedItemMap.Add(item.ID, item);
            }

            return relatedItemMap;
        }

        /// <summary>
        /// After deserializing, identity and context fields are overwritten from the record and the
        /// current security context, so the values stored in the CLOB for them are not kept.
        /// </summary>
        private LoadTest DeserializeCLOB(ITest test)
        {
            var loadTest = Helper.DeSerializeFromCLOB<LoadTest>(test.CLOB);
            loadTest.ID = test.ID;
            loadTest.Name = test.Name;
            loadTest.IsValid = Convert.ToBoolean(test.Valid);
            loadTest.IsLTExists = true;
            loadTest.Domain = IXVEVO.PC.Security.SSO.AppContext.Current.Domain;
            loadTest.Project = IXVEVO.PC.Security.SSO.AppContext.Current.Project;
            GroupsManger.EditControllerFields(loadTest.Groups, "TO_ORIGINAL_FORMAT");

            FillVersioningFields(loadTest, test);

            return loadTest;
        }

        /// <summary>
        /// The version stamp is copied every time. Version-control fields come from the record only
        /// when it has a version number, which must parse as an int or int.Parse throws
        /// FormatException. Without one, a test that supports versioning gets version 1 and the
        /// other fields stay unset.
        /// </summary>
        private void FillVersioningFields(LoadTest loadTest, ITest test)
        {
            loadTest.VerStamp = test.VerStamp;
            if (!string.IsNullOrEmpty(test.VcVersionNumber))
            {
                loadTest.VcVersionNumber = int.Parse(test.VcVersionNumber);
                loadTest.VcUserName = test.VcUserName;
                loadTest.VcStatus = test.VcStatus;
                loadTest.VcComments = test.VcComments;
            }
            else
            {
                // Sets the default version number + null for the other fields
                if (_testBL.IsSupportsVersioning(test.ID))
                {
                    loadTest.VcVersionNumber = 1;
                }
            }
        }

        /// <summary>
        /// Rebuilds the model's monitor profile list from relations, keeping the deserialized list
        /// so HandleMissingMonitorsRelations can compare the two. A relation yields a profile only
        /// when its entity was fetched and its order ID is in MonitorProfileUniqueIDs. Relations to
        /// unfetched entities become placeholders marked as not existing if the deleted-asset info
        /// has that ID, and are dropped otherwise.
        /// </summary>
        private static void LoadMonitorProfiles(ICollection<IMonitorProfile> relatedMonitorProfiles, LoadTest loadTest, IEnumerable<IDeletedAssetInfo> deletedResourses, Dictionary<int, int> assetRelationsToResourses)
        {
            Collection<IXVEVO.PC.LTOM.Model.MonitorProfile> monitorProfilesFromCLOB = loadTest.MonitorProfiles;

            var relatedMonitorProfileMap = MapIDToItem(relatedMonitorProfiles);
            loadTest.MonitorProfiles = new Collection<LTOM.Model.MonitorProfile>();

            foreach (var currRelatedMonitor in assetRelationsToResourses)
            {
                var mpId = currRelatedMonitor.Value; // The ID of the related MP in the server

                if (relatedMonitorProfileMap.ContainsKey(mpId))// In case the MP exists in the server
                {
                    { // VALID CASE
                        if (loadTest.MonitorProfileUniqueIDs.Contains(currRelatedMonitor.Key))
                        { // if the MP relation is valid ("Mp Unique ID" exists in the relation ("eri") & the order is the same as the one in the "MP Unique Id" list)
                            // specificProfile
                            var mpForLTOM = MonitorProfileHelper.Resource2Object(relatedMonitorProfileMap[mpId]);

                            // A null conversion result adds nothing for this relation.
                            if (mpForLTOM != null)
                            {
                                mpForLTOM.UniqueOrderID = currRelatedMonitor.Key;
                                loadTest.MonitorProfiles.Add(mpForLTOM);
                            }
                        }
                    }
                }
                else
                {
                    { // ANOMALY: There are relations to an unexisting MP
                        _logger.Warn(string.Format("MonitorProfile '{0}' found in LT , but not in server.", currRelatedMonitor.Value));
                        // The placeholder keeps the relation's order ID and takes its name from
                        // the deleted-asset info; for SpecificVersionLoader that name is the
                        // server ID as text.
                        var deletedMp = deletedResourses.FirstOrDefault(asset => asset.AssetType.Equals(RelatedDeletedType.RESOURCES.ToString()) && asset.ID == mpId);
                        if (deletedMp != null)
                        {
                            loadTest.MonitorProfiles.Add(new IXVEVO.PC.LTOM.Model.MonitorProfile() { Exists = false, ID = deletedMp.ID, Name = string.Format("{0}", deletedMp.AssetName), UniqueOrderID = currRelatedMonitor.Key });
                        }
                    }
                }
            }
            HandleMissingMonitorsRelations(loadTest.MonitorProfiles, monitorProfilesFromCLOB);
        }

        /// <summary>
        /// Same rebuild as LoadMonitorProfiles, applied to monitors over firewall and checked
        /// against MonitorOfwUniqueIDs.
        /// </summary>
        private static void LoadOfwMonitorsData(ICollection<IMonitorOverFirewall> relatedOfwMonitors, LoadTest loadTest, IEnumerable<IDeletedAssetInfo> deletedResourses, Dictionary<int, int> assetRelationsToOfwMonitors)
        {
            Collection<MonitorOverFirewall> ofwMonitorsFromCLOB = loadTest.MonitorsOverFirewall;
            var allRelatedOfwMonitorMap = MapIDToItem(relatedOfwMonitors);

            loadTest.MonitorsOverFirewall = new Collection<MonitorOverFirewall>();
            INetworkProfileBL networkProfileBL = BLRegistry.Resolve<INetworkProfileBL>();
            // Fetched once with a null argument and passed to every conversion in the loop below.
            var networkProfile = networkProfileBL.GetNetworkProfile(null);



            foreach (var currRelatedOfwMonitor in assetRelationsToOfwMonitors)
            {
                var mpOfId = currRelatedOfwMonitor.Value; // The ID of the related Ofw MP in the server
                if (allRelatedOfwMonitorMap.ContainsKey(mpOfId)) // In case the MP exists in the server
                {
                    { // VALID CASE
                        if (loadTest.MonitorOfwUniqueIDs.Contains(currRelatedOfwMonitor.Key))
                        {
                            // if the MP relation is valid ("Mp Unique ID" exists in the relation ("eri") & the order is the same as the one in the "MP Unique Id" list)
                            // specificProfile
                            var mpForLT = MonitorOverFirewallHelper.Resource2Object(allRelatedOfwMonitorMap[mpOfId], networkProfile);
                            if (mpForLT != null)
                            {
                                mpForLT.UniqueOrderID = currRelatedOfwMonitor.Key;
                                loadTest.MonitorsOverFirewall.Add(mpForLT);
                            }
                        }
                    }
                }
                else
                {
                    //ANOMALY: There are relations to an unexisting OFW_MP
                    _logger.Warn(string.Format("MonitorOverFirewall '{0}' found in LT , but not in server.", currRelatedOfwMonitor.Value));

                    var deletedOfwMp = deletedResourses.FirstOrDefault(asset => asset.AssetType.Equals(RelatedDeletedType.RESOURCES.ToString()) && asset.ID == mpOfId);
                    if (deletedOfwMp != null)
                    {
                        loadTest.MonitorsOverFirewall.Add(new MonitorOverFirewall() { Exists = false, ID = deletedOfwMp.ID, Name = string.Format("{0}", deletedOfwMp.AssetName), UniqueOrderID = currRelatedOfwMonitor.Key });
                    }
                }
            }
            HandleMissingMonitorsRelations(loadTest.MonitorsOverFirewall, ofwMonitorsFromCLOB);
        }

        /// <summary>
        /// Acts only when the deserialized model has a topology whose unique ID is not NO_TOPOLOGY.
        /// If a relation maps that ID, a deleted entry or a failed fetch renames it, for server ID
        /// 42, to Id='42' and marks it not existing; a successful fetch copies ID, name,
        /// description, SIS fields and EnableMonitors onto it.
        /// </summary>
        private static void LoadTopology(LoadTest loadTest, IDictionary<int, int> assetRelationsToTopologies, IEnumerable<IDeletedAssetInfo> deletedResourses, bool withData)
        {
            if (loadTest.Topology != null && loadTest.TopologyUniqueID != LoadTestBL.NO_TOPOLOGY)
            {
                if (assetRelationsToTopologies.ContainsKey(loadTest.TopologyUniqueID))
                {
                    var rscId = assetRelationsToTopologies[loadTest.TopologyUniqueID];
                    // Deleted topologies are matched by the type string PC_TOPOLOGIES together
                    // with the server ID.
                    var toplogyDeleted = deletedResourses.FirstOrDefault(asset => asset.AssetType.Equals("PC_TOPOLOGIES") && asset.ID == rscId);
                    if (toplogyDeleted != null)
                    {
                        loadTest.Topology.Name = string.Format("Id='{0}'", rscId);
                        loadTest.Topology.Exists = false;
                    }
                    else
                    {
                        // Any exception from resolving or fetching is caught and logged, so a
                        // topology failure does not abort Load.
                        try
                        {
                            var topologyBL = BLRegistry.Resolve<ITopologyBL>();
                            var topologyId = assetRelationsToTopologies[loadTest.TopologyUniqueID];
                            var topologyFromServer = topologyBL.Get(topologyId, withData);

                            loadTest.Topology.ID = topologyFromServer.ID;
                            loadTest.Topology.Name = topologyFromServer.Name;
                            loadTest.Topology.Exists = true;
                            loadTest.Topology.Description = topologyFromServer.Description;
                            loadTest.Topology.SisUrl = topologyFromServer.SisUrl;
                            loadTest.Topology.TopologySisGroupId = topologyFromServer.TopologySisGroupId;

                            loadTest.Topology.EnableMonitors = topologyFromServer.EnableMonitors;
                            _logger.Debug("topology.EnableMonitors = " + topologyFromServer.EnableMonitors);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(string.Format("Could not retrieve topology with id=\"{0}\" from server", rscId), ex);

                            loadTest.Topology.Name = string.Format("Id='{0}'", rscId);
                            loadTest.Topology.Exists = false;
                        }
                    }
                }
                else
                {
                    HandleMissingTopologyRelation(loadTest);
                }
            }
        }

        /// <summary>
        /// Logs through MISSING_RELATION_FORMAT and marks the topology as not existing, keeping the
        /// ID and name it was deserialized with.
        /// </summary>
        private static void HandleMissingTopologyRelation(LoadTest test)
        {
            _logger.Warn(string.Format(
                MISSING_RELATION_FORMAT, typeof(IXVEVO.PC.LTOM.Model.Topology).Name, test.Topology.ID, test.Topology.Name));
            test.Topology.Name = string.Format("{0}", test.Topology.Name);
            test.Topology.Exists = false;
        }

        /// <summary>
        /// For each deleted script, a linear scan finds the order ID whose relation points at the
        /// script's server ID; with no such relation uniqueId stays 0 and groups are looked up by
        /// 0. Each matching group is marked as lacking its script and gets a placeholder Script
        /// with the deleted asset's ID and name.
        /// </summary>
        private static void HandleMissingScripts(LoadTest loadTest, IEnumerable<IDeletedAssetInfo> deletedRelatedScripts, Dictionary<int, int> assetRelationsToScripts)
        {
            _logger.Entry("HandleMissingScripts");
            foreach (IDeletedAssetInfo script in deletedRelatedScripts)
            {
                var uniqueId = 0;
                foreach (var asset in assetRelationsToScripts)
                {
                    if (asset.Value == script.ID)
                    {
                        uniqueId = asset.Key;
                        break;
                    }
                }
                _logger.Warn("Script found in LT , but not in server. ScriptID: " + script.AssetName);
                var groups = GroupsManger.GetByScriptUniqueID(loadTest.Groups, uniqueId);
                foreach (Group g in groups)
                {
                    g.IsScriptExists = false;
                    g.Script = new Script() { ID = script.ID, Name = script.AssetName };
                }
            }
            _logger.Exit("HandleMissingScripts");
        }
    }
}
