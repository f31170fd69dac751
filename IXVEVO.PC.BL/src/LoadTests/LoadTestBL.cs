using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using IXVEVO.LT.Logger;
using IXVEVO.PC.BL.AssetRelations;
using IXVEVO.PC.BL.LoadTestDemands;
using IXVEVO.PC.BL.LoadTests.Loaders;
using IXVEVO.PC.BL.LoadTests.Wrappers.Collections;
using IXVEVO.PC.BL.LoadTests.Wrappers.ErrorsModel;
using IXVEVO.PC.BL.LoadTests.Wrappers.Helpers;
using IXVEVO.PC.BL.LoadTests.Wrappers.Utils;
using IXVEVO.PC.BL.MonitorProfiles;
using IXVEVO.PC.BL.Personalizations;
using IXVEVO.PC.BL.RemoteExceptions;
using IXVEVO.PC.BL.Tests;
using IXVEVO.PC.LTOM.Model;
using LTOM = IXVEVO.PC.LTOM.Model;
using System.IO;
using System.Web;


namespace IXVEVO.PC.BL.LoadTests {
    /// <summary>
    /// Turns a load test's links to scripts, monitors, topology and analysis template into stored
    /// asset relations, saves the serialized test, and keeps its host demands and saved online-view
    /// layouts in step with it.
    /// </summary>
    public class LoadTestBL : ILoadTestBL {

        private const string CONTROLLER_PLUS_LG_PURPOSE = "Controller;Load Generator";
        private const string CONTROLLER_PURPOSE = "Controller";
        private const string LG_PURPOSE = "Load Generator";
	    internal const int NO_TOPOLOGY = 0;

	    private const string PERSONALIZATION_VISIBLE_GRAPH_ELEMENT = "GraphPos";
	    private const string PERSONALIZATION_GRAPH_NAME_ATTRIBUTE = "GraphName";
	    private const string PERSONALIZATION_GRAPH_INDEX_ATTRIBUTE = "Index";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (LoadTestBL));


        /// <summary>
        /// Compares Order values as text, so 10 sorts before 9.
        /// </summary>
        public class ToStringComparer : IComparer<IAssetRelation> {

            #region Public Methods

            public int Compare(IAssetRelation x, IAssetRelation y) {
                return x.Order.ToString().CompareTo(y.Order.ToString());
            }
            #endregion
        }

	    /// <summary>
	    /// Compares Order values numerically. GetBiggestUniqueID uses it to find the highest Order.
	    /// </summary>
	    public class AssetRelationComparer : IComparer<IAssetRelation>
	    {

		    #region Public Methods

		    public int Compare(IAssetRelation x, IAssetRelation y)
		    {
			    return x.Order.CompareTo(y.Order);
		    }
		    #endregion
	    }

		/// <summary>
		/// Injects into a LoadTest Object its relevant assets relations
		/// </summary>
		/// <param name="loadTest">LoadTest object to inject relations into</param>
		/// <param name="assetRelations">relations to inject</param>
	    private delegate void RelationsUpdater(LoadTest loadTest, IEnumerable<IAssetRelation> assetRelations);

		#region ILoadTestBL

		/// <summary>
		/// Returns the LoadTest with specified id
		/// </summary>
		/// <param name="id">LoadTest id</param>
		/// <returns>LoadTest matching id in repository</returns>
		public LoadTest Get(int id) {			
			return Get(id, LtomRetrieveOptions.Default);
		}

		/// <summary>
		/// Returns the LoadTest with specified id and version
		/// </summary>
		/// <param name="id">LoadTest id</param>
		/// <param name="version">LoadTest version</param>
		/// <returns>LoadTest matching id and version in repository</returns>
		public LoadTest Get(int id, int version) {
			return Get(id, version, LtomRetrieveOptions.Default);
		}

        /// <summary>
        /// Returns the LoadTest with specified id
        /// </summary>
        /// <param name="id">LoadTest id</param>
        /// <param name="retrieveOptions">options for LoadTesting data retrieval</param>
        /// <returns>LoadTest matching id in repository</returns>
        public LoadTest Get(int id, LtomRetrieveOptions retrieveOptions) {           
            var invariantVerLoader = new InvariantVersionLoader(id, retrieveOptions);
            return invariantVerLoader.Load();
        }

        /// <summary>
        /// Returns the LoadTest with specified id and version
        /// </summary>
        /// <param name="id">LoadTest id</param>
        /// <param name="version">LoadTest version</param>
        /// <param name="retrieveOptions">options for LoadTesting data retrieval</param>
        /// <returns>LoadTest matching id and version in repository</returns>
        public LoadTest Get(int id, int version, LtomRetrieveOptions retrieveOptions) {
            var specificVerLoader = new SpecificVersionLoader(id, version, retrieveOptions);
		    return specificVerLoader.Load();
		}

        /// <summary>
        /// The order of steps matters. SaveRelations writes each relation's Order back onto the
        /// test as unique IDs, and SaveCLOBs then serializes the test with those IDs. Each step
        /// also adds to VerStamp, so the final stamp counts every relation and demand change plus
        /// one for the test row.
        /// </summary>
        public void Update(LoadTest loadTest) {
            ITestBL testBL = BLRegistry.Resolve<ITestBL>();
            SaveRelations(testBL, loadTest);
            SaveCLOBs(testBL, loadTest);
            SaveDemands(testBL, loadTest);
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Compare the two given demands objects
        /// </summary>
        /// <param name="demandA">demands object to compare</param>
        /// <param name="demandB">demands object to compare</param>
        /// <returns>true if the demands are equal, false otherwise</returns>
        private static bool AreDemandsEqual(ILoadTestDemand demandA, ILoadTestDemand demandB) {
            // A null Filter on the second argument makes the pair unequal. With a stored demand in
            // that position, a stored demand with no filter is always deleted. With a new demand
            // in that position, a new demand with no filter is always created.
            if (demandB.Filter == null) {
                return false;
            }
            return demandA.TestID == demandB.TestID &&
                   demandA.Amount == demandB.Amount &&
                   demandA.Filter == demandB.Filter &&
                   demandA.Context == demandB.Context &&
                   demandA.Purpose == demandB.Purpose;
        }

        /// <summary>
        /// Creates a new demand object using the given object
        /// </summary>
        /// <param name="demandData">data object to create the new demand object with</param>
        /// <returns>new demand object</returns>
        private static ILoadTestDemand CreateDemand(DemandsData demandData) {
            ILoadTestDemand dbDemand = BLRegistry.Resolve<ILoadTestDemand>();
            dbDemand.TestID = demandData.ID;
            dbDemand.Amount = demandData.Amount;
            dbDemand.Filter = demandData.Filter;
            dbDemand.Filter = demandData.CustomFilter;
            dbDemand.Context = demandData.Context;
            dbDemand.AllocType = Convert.ToInt32(demandData.AllocationType);
            // Purpose is "Controller" plus "Load Generator" as rendered by Purposes, "Controller"
            // for controller only, and "Load Generator" in every other case, including when
            // neither flag is set.
            if (demandData.Purposes.IsController && demandData.Purposes.IsLoadGenerator) {
                dbDemand.Purpose = demandData.Purposes.ToString();
            }
            else if (demandData.Purposes.IsControllerOnly) {
                dbDemand.Purpose = CONTROLLER_PURPOSE;
            }
            else {
                dbDemand.Purpose = LG_PURPOSE;
            }
            return dbDemand;
        }

        /// <summary>
        /// Creates a collection of fake assetRelations for each monitor over firewall profile in the given loadtest
        /// </summary>
        /// <param name="loadTest">a loadtest associate with the monitor over firewall profiles to build relations for</param>
        /// <param name="order">the starting point of the relations counter for the given loadtest</param>
        /// <returns>the new AssetRelation collection</returns>
        private static IEnumerable<IAssetRelation> CreateMOFWRelations(LoadTest loadTest, ref int order) {            
            var eriCollection = new List<IAssetRelation>();
            foreach (MonitorOverFirewall mofw in
                     loadTest.MonitorsOverFirewall.Where(mofw => mofw.ID != Loader.MISSING_RELATED_ENTITY_ID)) {
                              SetAssetRelation(loadTest, eriCollection, mofw.ID, RelatedType.RESOURCE, "PCMonitorOfwERI", ref order);
            }
            return eriCollection;
        }

        /// <summary>
        /// Creates a collection of fake assetRelations for each monitor profile in the given loadtest
        /// </summary>
        /// <param name="loadTest">a loadtest associate with the monitor profiles to build relations for</param>
        /// <param name="order">the starting point of the relations counter for the given loadtest</param>
        /// <returns>the new AssetRelation collection</returns>
        private static IEnumerable<IAssetRelation> CreateMPRelations(LoadTest loadTest, ref int order) {
            var eriCollection = new List<IAssetRelation>();
            foreach (MonitorProfile mp in
                loadTest.MonitorProfiles.Where(mp => mp.ID != Loader.MISSING_RELATED_ENTITY_ID))
            {
                SetAssetRelation(loadTest, eriCollection, mp.ID, RelatedType.RESOURCE, "PCMonitorProfileERI", ref order);
            }
            return eriCollection;
        }

		/// <summary>
		/// Creates all the potential asset relations that may be created after the loadtest is save
		/// </summary>
		/// <param name="loadTest">Loadtest that relations will be created for</param>
		/// <param name="order">The first index that will serve as a base for unique ordering</param>
		/// <returns>A list of all the referenced resources</returns>
        private static IList<IAssetRelation> CreatePotentialRelations(LoadTest loadTest, ref int order) {
			// Relations are gathered in a fixed order: scripts, monitor profiles, monitors over
			// firewall, topology, analysis template. Changing this order changes which Order each
			// relation receives.
			var existingRelations = new List<IAssetRelation>();
            existingRelations.AddRange(CreateScriptRelations(loadTest, ref order));
            existingRelations.AddRange(CreateMPRelations(loadTest, ref order));
            existingRelations.AddRange(CreateMOFWRelations(loadTest, ref order));
            existingRelations.AddRange(CreateTopologyRelations(loadTest, ref order));
            existingRelations.AddRange(CreateAnalysisTemplateRelations(loadTest, ref order));
            return existingRelations;
        }

        private static IAssetRelation CreateRelationMetaData(LoadTest loadTest, RelatedType relatedType, RelatedType ownerRelatedType, string condition ) {
            var relation = BLRegistry.Resolve<IAssetRelation>();
            relation.OwnerID = loadTest.ID;
            relation.RelatedType = relatedType.ToString();
            relation.OwnerType = ownerRelatedType.ToString();
            relation.Condition = condition;
            return relation;
        }

		/// <summary>
		/// Build fake AssetRelation entities for the test's scripts, for later use in the IAssetRelationBL's Create function
		/// </summary>
		/// <param name="loadTest">load test we work with</param>
		/// <param name="order">relations' initial ID</param>
		/// <returns>The created relation sids</returns>
		private static IEnumerable<IAssetRelation> CreateScriptRelations(LoadTest loadTest, ref int order) {
            var eriCollection = new List<IAssetRelation>();
		    foreach (Group g in loadTest.Groups) {
		        // A group with no script, or a script ID of -1, is flagged as missing a script and
		        // gets no relation.
		        if (g.Script == null || g.Script.ID == Loader.MISSING_RELATED_ENTITY_ID) {
		            g.IsScriptExists = false;
		            continue;
		        }

		        Script s = g.Script;
			    SetAssetRelation(loadTest, eriCollection, s.ID, RelatedType.TEST, "PCScriptERI", ref order);
		    }

		    return eriCollection;
		}

		/// <summary>
		/// Build fake AssetRelation entities for the test's topology, for later use in the IAssetRelationBL's Create function
		/// </summary>
		/// <param name="loadTest">load test we work with</param>
		/// <param name="order">relations' initial ID</param>
		/// <returns>The created relation sids</returns>
        private static IEnumerable<IAssetRelation> CreateTopologyRelations(LoadTest loadTest, ref int order) {
			// Every save will delete the old topology ERI and create a new one
            IList<IAssetRelation> eriCollection = new List<IAssetRelation>();
            // A null topology or topology ID 0 clears the test's topology unique ID to
            // NO_TOPOLOGY. A topology with a nonzero ID that does not exist gets no relation and
            // leaves the unique ID untouched.
            if (loadTest.Topology != null && loadTest.Topology.ID != 0) {
                if (loadTest.Topology.Exists) {
	                SetAssetRelation(loadTest, eriCollection, loadTest.Topology.ID, RelatedType.TOPOLOGY, 
						"PCTopologyERI", ref order);
                }                
            }
            else {
                loadTest.TopologyUniqueID = NO_TOPOLOGY;                
            }
            return eriCollection;
        }


        private static IEnumerable<IAssetRelation> CreateAnalysisTemplateRelations(LoadTest loadTest, ref int order)
        {
            IList<IAssetRelation> eriCollection = new List<IAssetRelation>();
            bool isUsedAnalysisTemplateResource = loadTest.UsingAnalysisTemplateResource;
            // A relation is made only when the test uses an analysis template resource. It is
            // stored as a RESOURCE relation with its own condition.
            if (isUsedAnalysisTemplateResource)
            {
                SetAssetRelation(loadTest, eriCollection, loadTest.AnalysisTemplateResourceId, RelatedType.RESOURCE,
                    "AnalysisTemplate", ref order);
            }
            return eriCollection;
        }



        /// <summary>
        /// Returns the biggest unique deterministic ID from the given relations
        /// </summary>
        /// <param name="existingRelations">relations to find the biggest unique id within</param>
        /// <returns>the biggest found unique id</returns>
        private static int GetBiggestUniqueID(IList<IAssetRelation> existingRelations) {
            // With no existing relations numbering starts from 0, so the first relation created
            // gets Order 1.
            int biggestIndex = 0;
            if (existingRelations.Count > 0) {
                ((List<IAssetRelation>)existingRelations).Sort(new AssetRelationComparer());
                biggestIndex = existingRelations[existingRelations.Count - 1].Order;
            }
            return biggestIndex;
        }

        /// <summary>
        /// Find the relation differences and return a list of the new relations
        /// </summary>
        /// <param name="existingRelations">relations existing in DB</param>
        /// <param name="potentialRelations">new created potential relations</param>
        /// <returns>collection of the new relations</returns>
        private static IList<IAssetRelation> PersistRelations(LoadTest loadTest, IEnumerable<IAssetRelation> existingRelations, 
            IEnumerable<IAssetRelation> potentialRelations) {
            var persistedRelations = new List<IAssetRelation>(existingRelations);
            var testAssetRelationBL = BLRegistry.Resolve<ITestAssetRelationBL>(new { testID = loadTest.ID });

            var newRelations = new List<IAssetRelation>();
            foreach (IAssetRelation potR in potentialRelations) {
                // Matching relies on IAssetRelation's equality through Contains. Potential
                // relations not found among the existing ones are created; existing ones not found
                // among the potential ones are deleted.
                if (!existingRelations.Contains(potR)) {
                    newRelations.Add(potR);
                    persistedRelations.Add(potR);
                }
            }

            if (newRelations.Count > 0) {
                try {
                    testAssetRelationBL.Create(newRelations);
                }
                catch (Exception e) {
                    // Any failure while creating relations is rethrown as EntityNotFoundException,
                    // with the original exception kept as the inner one.
                    throw new EntityNotFoundException(e.Message, e);
                }
                // Each created relation adds 2 to VerStamp, so 3 new relations add 6.
                loadTest.VerStamp += newRelations.Count * 2; // increment vs' version for every added relation (+2)
            }

            List<int> relationsToDelete = new List<int>();
            List<int> monitorsIdsToDelete = new List<int>();

            foreach (IAssetRelation exR in existingRelations)
            {
                if (!potentialRelations.Contains(exR))
                {
                    relationsToDelete.Add(exR.ID);
                    // Monitor profile relations (type resource in any case, as other readers
                    // compare it) are the monitors whose graphs must be removed from online
                    // layouts; other resources (monitors over firewall, analysis templates) hold
                    // no monitor XML.
                    if (exR.RelatedType.Equals("resource", StringComparison.OrdinalIgnoreCase) && exR.Condition == "PCMonitorProfileERI")
                    {
                        monitorsIdsToDelete.Add(exR.RelatedID);
                    }

                    if (persistedRelations.Contains(exR))
                    {
                        persistedRelations.Remove(exR);
                    }
                }

            }
            if (relationsToDelete.Count > 0) {
                var assetRelationsBL = BLRegistry.Resolve<IAssetRelationBL>();
                assetRelationsBL.Delete(relationsToDelete);
                loadTest.VerStamp += relationsToDelete.Count * 2; // increment vs' version for every deleted relation (+2)

                // Graph cleanup runs only when at least one relation was deleted.
                RemoveGraphFromOnlinePersonalization(loadTest.ID, monitorsIdsToDelete);
            }

            // The result is the existing relations plus the created ones, minus the deleted ones.
            // It is what UpdateLTRelations writes back onto the test.
            return persistedRelations;
        }

        private static void RemoveGraphFromOnlinePersonalization(int testId, List<int> monitorsIds)
        {
            // Every failure in here is logged and swallowed, so a broken layout never aborts
            // saving the test.
            try
            {


                IPersonalizationBL personalizationBL = BLRegistry.Resolve<IPersonalizationBL>();

                IList<IPersonalization> personalisations = personalizationBL.Get("Online", testId);
                //will return Monitor name and server of the deleted monitor 

                IDictionary<int, List<string>> monitorsServerAndTypeNames = GetMonitorNames(monitorsIds);
                IDictionary<int, bool> sameTypeMonitorExists = IsMonitorWithSameTypeExists(testId, monitorsServerAndTypeNames);

                foreach (IPersonalization personalization in personalisations)
                {
                    XmlDocument pData = new XmlDocument();
                    pData.XmlResolver = null;
                    // The stored layout is HTML-encoded XML; it is decoded before parsing. DTD
                    // resolution is disabled by setting XmlResolver to null.
                    pData.Load(new StringReader(HttpUtility.HtmlDecode(personalization.Data)));
                    // GetElementsByTagName returns a live list, so its Count and indexes follow
                    // the removals and the insert below.
                    XmlNodeList monitorsListNode = pData.GetElementsByTagName(PERSONALIZATION_VISIBLE_GRAPH_ELEMENT);


                    List<int> monitorIndexesToRemove = GetObsoleteOnlineGraphsIndexes(pData, monitorsServerAndTypeNames, sameTypeMonitorExists);

                    XmlNodeList visibleGraphsNode = pData.GetElementsByTagName("VisibleGraphs");
                    // The indexes arrive in descending order, so removing one never shifts an
                    // index still waiting to be removed.
                    foreach (int i in monitorIndexesToRemove)
                    {
                        visibleGraphsNode[0].RemoveChild(monitorsListNode[i]);
                    }
                    // After removal the layout keeps at most four graphs. If five remain, the
                    // fifth is dropped.
                    if (monitorsListNode.Count == 5)
                    {
                        visibleGraphsNode[0].RemoveChild(monitorsListNode[4]);
                    }
                    // A layout left with no graphs gets a single default graph at index 0, so the
                    // selected-graph lookup below always finds a first element.
                    if (monitorsListNode.Count == 0)
                    {
                        XmlElement newNode = pData.CreateElement(PERSONALIZATION_VISIBLE_GRAPH_ELEMENT);
                        newNode.SetAttribute(PERSONALIZATION_GRAPH_NAME_ATTRIBUTE, "Running Vusers");
                        newNode.SetAttribute(PERSONALIZATION_GRAPH_INDEX_ATTRIBUTE, "0");
                        visibleGraphsNode[0].AppendChild(newNode);
                    }


                    // The graph count and the Index attributes are rewritten to match what is
                    // left. Graphs left at old indexes 0, 2 and 3 become 0, 1 and 2.
                    visibleGraphsNode[0].Attributes["VisibleGraphsNum"].Value = monitorsListNode.Count.ToString();
                    //regenerate indices
                    for (int j = 0; j < monitorsListNode.Count; j++)
                    {
                        monitorsListNode[j].Attributes[PERSONALIZATION_GRAPH_INDEX_ATTRIBUTE].Value = j.ToString();

                    }

                    // The first remaining graph becomes the selected graph.
                    string selectedgraph = monitorsListNode[0].Attributes[PERSONALIZATION_GRAPH_NAME_ATTRIBUTE].Value;
                    visibleGraphsNode[0].Attributes["SelectedGraphName"].Value = selectedgraph;


                    // The Value content is HTML-encoded again before saving, matching the decode
                    // done on load.
                    personalization.Data = PreparePersonalizationData(pData);
                    personalizationBL.Update(personalization.ID, personalization);
                }

            }
            catch (Exception e)
            {
                _logger.Error("Failed to remove deleted monitor from Online user personalization", e);
            }
        }

        /// <summary>
        /// returns the monitors indices in the monitorsListNode xml file. some of them will be removed
        /// </summary>
        private static List<int> GetObsoleteOnlineGraphsIndexes(XmlDocument pData, 
            IDictionary<int, List<string>> monitorsServerAndTypeNames, IDictionary<int, bool> sameTypeMonitorExists)
        {
            List<int> monitorIndexesToRemove = new List<int>();
            string currentSrv, currentMonitorName;
            XmlNodeList visibleGraphsListNode = pData.GetElementsByTagName(PERSONALIZATION_VISIBLE_GRAPH_ELEMENT);
            //remove deleted monitor from the online

            foreach (KeyValuePair<int, List<string>> monitorNames in monitorsServerAndTypeNames)
            {
                // Each entry holds the monitor type name at index 0 and the server name at index
                // 1, as GetMonitorNames builds them.
                currentMonitorName = monitorNames.Value[0];
                currentSrv = monitorNames.Value[1];
                for (int i = 0; i < visibleGraphsListNode.Count; i++)
                {
                    string graphName = visibleGraphsListNode[i].Attributes[PERSONALIZATION_GRAPH_NAME_ATTRIBUTE].Value;
                    //will remove a monitor only if the saved monitor is the only one of its type and server
                    //for example: if a testrun monitor is removed and its transaction monitor type is still available, its transaction graph won't be removed from the online
                    if ((graphName.Contains(currentMonitorName) && graphName.Contains(currentSrv)) || //monitor name not default
                        (graphName.Equals(currentMonitorName) && !sameTypeMonitorExists[monitorNames.Key])) //default name, but it's the only monitor of its type
                    { 
                        monitorIndexesToRemove.Add(i);
                    }
                    

                }
            }
            // Indexes are returned in descending order for safe removal by index. A graph matched
            // by two deleted monitors appears twice.
            monitorIndexesToRemove.Sort();
            monitorIndexesToRemove.Reverse();
            return monitorIndexesToRemove;
        }

        /// <summary>
        /// For each deleted monitor, says whether some profile still linked to the test has the
        /// same type name. Once true is set it stays true; false is recorded only while no match
        /// has been seen.
        /// </summary>
        private static IDictionary<int, bool> IsMonitorWithSameTypeExists(int testID, IDictionary<int, List<string>> monitorsServerAndTypeNames)
        {
            IDictionary<int, bool> monitorsTypeExists = new Dictionary<int, bool>();
            var testBL = BLRegistry.Resolve<ITestBL>();
            IList<IAssetRelation> assetRelations = 
                testBL.GetAssetRelations(testID,RelatedType.RESOURCE, "PCMonitorProfileERI");
            IList<int> resourceIds = new List<int>();
            foreach (var relation in assetRelations) {
                resourceIds.Add(relation.RelatedID);
            }
            

            string srvDataXml;
            XmlDocument  resourceDataXml;
            string mpTypeName, monitorMpTypeName;
            // With no resource relations left, every deleted monitor is marked as having no
            // monitor of the same type.
            if (resourceIds.Count > 0) {
                var monitorProfileBl = BLRegistry.Resolve<IMonitorProfileBL>();
                IList<IMonitorProfile> monitorProfiles = monitorProfileBl.GetByIds(resourceIds);
                foreach (IMonitorProfile monitorProfile in monitorProfiles) {
                    srvDataXml = monitorProfile.ResourceData;
                

                    resourceDataXml = new XmlDocument();
                    resourceDataXml.XmlResolver = null;
                    resourceDataXml.LoadXml(srvDataXml);
                    // Only the first Name element of a profile's resource data is used as its type
                    // name.
                    mpTypeName = resourceDataXml.GetElementsByTagName("Name")[0].InnerText;
                    monitorMpTypeName = string.Empty;

                    foreach (KeyValuePair<int, List<string>> monitorName in monitorsServerAndTypeNames)
                    {
                        monitorMpTypeName = monitorName.Value[0];
                        if (mpTypeName.Equals(monitorMpTypeName))
                        {
                            monitorsTypeExists[monitorName.Key] = true;
                        }
                        else if (!monitorsTypeExists.ContainsKey(monitorName.Key))
                        {
                            monitorsTypeExists[monitorName.Key] = false;
                        }
                    }
                    
                }
            }
            else {
                var monitorNameKeysList = monitorsServerAndTypeNames.Keys;
                foreach (var monitorNameKey in monitorNameKeysList) {
                    monitorsTypeExists[monitorNameKey] = false;
                }
            }
            return monitorsTypeExists;
        }

        /// <summary>
        /// puts the data inside the "Value" node in xml as html and returns the resulting personalization data
        /// </summary>
        private static string PreparePersonalizationData(XmlDocument pData)
        {

            string str = pData.InnerXml;
            string subStr = pData.GetElementsByTagName("Value")[0].InnerXml;
            
            // The Value content is expected to begin at the first "<Root>" in the document. That
            // many characters are cut from there and replaced by their HTML-encoded form. For
            // example, an inner XML of 40 characters at position 100 is replaced by its encoded
            // text starting at position 100.
            int index = str.IndexOf("<Root>");
            str = str.Remove(index, subStr.Length);
            subStr = HttpUtility.HtmlEncode(subStr);
            str = str.Insert(index, subStr);
            
            return str;
            
        }

        private static IDictionary<int, List<string>> GetMonitorNames(List<int> monitorsIds) {
            IDictionary<int, List<string>> monitorNames = new Dictionary<int, List<string>>();
            IMonitorProfileBL monitorProfileBl = BLRegistry.Resolve<IMonitorProfileBL>();
            
            
            // Profiles not returned for an ID get no entry, so nothing is removed for them from
            // the layouts.
            IList<IMonitorProfile> monitors = monitorProfileBl.GetByIds(monitorsIds);
            foreach (IMonitorProfile monitorProfile in monitors)
            {
                List<string> monitorNameAndSrv = new List<string>();

                string serverData = monitorProfile.ResourceData;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(serverData);
                monitorNameAndSrv.Add(xmlDoc.GetElementsByTagName("Name")[0].InnerText);
                monitorNameAndSrv.Add(xmlDoc.GetElementsByTagName("ServerName")[0].InnerText);
                monitorNames[monitorProfile.ID] = monitorNameAndSrv;
            }
            return monitorNames;
	    }

	    /// <summary>
		/// Update the given LT resources relations in the given LT
		/// </summary>
		/// <param name="loadTest">loadtest to update</param>
		/// <param name="relations">resources relations list</param>
        private static void ResourcesRelationsUpdater(LoadTest loadTest, IEnumerable<IAssetRelation> relations) {
            // Both ID lists are rebuilt from scratch, so passing null leaves them empty.
            loadTest.MonitorProfileUniqueIDs.Clear();
            loadTest.MonitorOfwUniqueIDs.Clear();
            if (relations != null) {
                foreach (var relation in relations) {
                    if (relation.Condition == "PCMonitorProfileERI") {
						// A relation whose monitor is no longer in the test still adds its Order
						// to the ID list.
						MonitorProfile mp = loadTest.MonitorProfiles.FirstOrDefault(m => m.ID == relation.RelatedID);
						if (mp != null) {
							mp.UniqueOrderID = relation.Order;
						}
                        loadTest.MonitorProfileUniqueIDs.Add(relation.Order);
					} else if (relation.Condition == "PCMonitorOfwERI") {
						MonitorOverFirewall mofw = loadTest.MonitorsOverFirewall.FirstOrDefault(m => m.ID == relation.RelatedID);
						if (mofw != null) {
							mofw.UniqueOrderID = relation.Order;
						}
						loadTest.MonitorOfwUniqueIDs.Add(relation.Order);
					}
                }
            }
        }

        /// <summary>
        /// Method within this class that does all of the serialization and saving of the CLOBS associated with a test
        /// </summary>
        /// <param name="testBL">an ITestBL instance we already have</param>
        /// <param name="loadTest">the test we wish to serialize and save to CLOBS before updating the DB to use those CLOBS</param>
        private static void SaveCLOBs(ITestBL testBL, LoadTest loadTest) {
            // Scripts and validation errors are taken off the test before serialization, so the
            // test CLOB holds neither. Errors go into their own CLOB.
            ITest testToSave = BLRegistry.Resolve<ITest>();
			var scripts = GroupsManger.GetScripts(loadTest.Groups);
            GroupsManger.ClearScripts(loadTest.Groups);

            testToSave.Errors = ValidationErrorsManger.GetErrorsCLOB(loadTest);
            ValidationErrorsManger.ClearValidationErrors(loadTest);

            // Controller fields are converted to storage format only for the duration of
            // serialization.
            GroupsManger.EditControllerFields(loadTest.Groups, "TO_DB_FORMAT");

            try
            { 
            testToSave.CLOB = Helper.SerialzeToCLOB<LoadTest>(loadTest);

            testToSave.Valid = Convert.ToInt32(loadTest.IsValid);
            testToSave.Vusers = GetRequestedVusers(loadTest);

            testToSave.SLADefined = String.IsNullOrEmpty(loadTest.SLADefinitions) ? Convert.ToInt32(false) : Convert.ToInt32(true);

			testBL.Update(loadTest.ID, testToSave);
			// A successful test row update adds 1 to VerStamp.
			loadTest.VerStamp += 1; // increment vs' version due to value increment (+1)
            }
            catch (Exception e)
            {
                _logger.Error(e.Message);
                throw;
            } finally {
				// Restore object state in case save aborted
                GroupsManger.AddScripts(loadTest.Groups, scripts);
                GroupsManger.EditControllerFields(loadTest.Groups, "TO_ORIGINAL_FORMAT");

  				var errorsAfterSerialize = Helper.DeSerializeFromCLOB<ErrorsPersistenceModel>(testToSave.Errors);
				ValidationErrorsManger.AddValidationErrors(errorsAfterSerialize, loadTest);
            }
        }

        /// <summary>
        /// Retrieves the actual requested vusers from the test
        /// </summary>
        /// <param name="test">the test to fetch the values from</param>
        /// <returns>the requested vusers amount we should persist with the test</returns>
        private static int GetRequestedVusers(LoadTest test) {
            // MaxConcurrentVusers, when set, overrides the licensed requested count. For example,
            // requested 50 and max 80 stores 80.
            int vusers = Convert.ToInt32(test.RequestedNumOfVusersForLicense);
			// requestedNumOfVusersForLicense and maxConcurrentVusers are synchronized.
            if (test.MaxConcurrentVusers != null) {
                vusers = test.MaxConcurrentVusers.Value;
            }
            return vusers;
        }

        /// <summary>
        /// Save the given LT demands in the given LT
        /// </summary>
        /// <param name="testBL">testBL to get hold of the demands with</param>
        /// <param name="loadTest">loadTest holding demands to save</param>
        private static void SaveDemands(ITestBL testBL, LoadTest loadTest) {
            int testID = loadTest.ID;
            IList<DemandsData> aggregatedDemands = AggregatedDemandsManager.GetAggregatedDemands(loadTest);

            ILoadTestDemandBL dbDemandsBL = BLRegistry.Resolve<ILoadTestDemandBL>(new { testID });
            IList<ILoadTestDemand> dbDemands = testBL.GetDemands(testID);

            bool equalDemandFoundInDB = false;

            // collect all matching demands
            IList<int> relationsToDelete = new List<int>();
            ILoadTestDemand aggrDemand;
            foreach (ILoadTestDemand dbDemand in dbDemands) {
                foreach (DemandsData aDemandData in aggregatedDemands) {
                    aggrDemand = CreateDemand(aDemandData);
                    if (AreDemandsEqual(aggrDemand, dbDemand)) {
                        equalDemandFoundInDB = true;
                        break;
                    }
                }
                if (!equalDemandFoundInDB) {
                    relationsToDelete.Add(dbDemand.ID);
                }
                // The flag is reset for each stored demand.
                equalDemandFoundInDB = false;
            }
            if (relationsToDelete.Count > 0) {
                dbDemandsBL.Delete(relationsToDelete);
                loadTest.VerStamp += relationsToDelete.Count * 2;    // increment vs' version for every demand deleted (+2)
            }


            IList<ILoadTestDemand> demandsToCreate = new List<ILoadTestDemand>();
            ILoadTestDemand dbDemandToCreate;
            foreach (DemandsData aDemandData in aggregatedDemands) {
                dbDemandToCreate = CreateDemand(aDemandData);
                foreach (ILoadTestDemand dbDemand in dbDemands) {
                    if (AreDemandsEqual(dbDemand, dbDemandToCreate)) {
                        equalDemandFoundInDB = true;
                        break;
                    }
                }
                if (!equalDemandFoundInDB) {
                    demandsToCreate.Add(dbDemandToCreate);
                }
                equalDemandFoundInDB = false;
            }
            if (demandsToCreate.Count > 0) {
                dbDemandsBL.Create(demandsToCreate);
                loadTest.VerStamp += demandsToCreate.Count * 2;   // increment vs' version for every demand created (+2)
            }
            else if (!loadTest.IsVersioned()) {
                testBL.AfterSaveLoadTest(testID);
            }
        }

		/// <summary>
		/// Save the given LT assets relations in the given LT
		/// </summary>
		/// <param name="testBL">testBL to get hold of the relations with</param>
		/// <param name="loadTest">loadtest holding relations to save</param>
        private static void SaveRelations(ITestBL testBL, LoadTest loadTest) {
            IList<IAssetRelation> existingRelations = testBL.GetAssetRelations(loadTest.ID);
            // New relations are numbered after the highest existing Order. If existing orders end
            // at 7, the first new relation gets 8.
            int biggestIndex = GetBiggestUniqueID(existingRelations);
            IList<IAssetRelation> potentialRelations = CreatePotentialRelations(loadTest, ref biggestIndex);
			var persistedRelations = PersistRelations(loadTest, existingRelations, potentialRelations);
			UpdateLTRelations(loadTest, persistedRelations);
        }

		/// <summary>
		/// Update the given LT scripts relations in the given LT
		/// </summary>
		/// <param name="loadTest">loadtest to update</param>
		/// <param name="relations">scripts relations list</param>
        private static void ScriptsRelationsUpdater(LoadTest loadTest, IEnumerable<IAssetRelation> relations) {
			if (relations != null) {
				foreach (Group group in loadTest.Groups) {
 					// A group whose script has no relation gets SCRIPT_DEFAULT_UNIQUE_ID, which is
 					// 0. When the list is null, the groups are left unchanged.
 					IAssetRelation relation = group.Script == null ? null : relations.FirstOrDefault(currRelation => currRelation.RelatedID == group.Script.ID);
					group.ScriptUniqueID = relation != null ? relation.Order : SCRIPT_DEFAULT_UNIQUE_ID;
				}
			}
		}

		public static int SCRIPT_DEFAULT_UNIQUE_ID {
			get { return 0;}
			private set { }
		}

		/// <summary>
		/// Set a AssetRelations object with data and add it to the AssetRelations queue
		/// </summary>
		/// <param name="loadTest">loadTest in context</param>
		/// <param name="eriCollection">relations bank</param>
		/// <param name="id">the id of the related asset</param>
		/// <param name="relatedType">the type of the related asset</param>
		/// <param name="condition">relation condition</param>
		/// <param name="order">incremental id</param>
		private static void SetAssetRelation(LoadTest loadTest, ICollection<IAssetRelation> eriCollection, int id, RelatedType relatedType, string condition, ref int order) {
			// The owner is always the load test itself, with owner type TEST. Only the related
			// type and the condition string vary.
			var relationToAdd = CreateRelationMetaData(loadTest, relatedType, RelatedType.TEST, condition);
		    relationToAdd.RelatedID = id;
		    if (!eriCollection.Contains(relationToAdd)) {
                eriCollection.Add(relationToAdd);
			    // To ensure determinstic results, every relation is differentiated by number that must be incremental and unique.
                relationToAdd.Order = ++order;
		    }
		}

		/// <summary>
		/// Update the given LT topology relation in the given LT
		/// </summary>
		/// <param name="loadTest">loadtest to update</param>
		/// <param name="relations">topology relation list</param>
        private static void TopologiesRelationsUpdater(LoadTest loadTest, IEnumerable<IAssetRelation> relations) {
			// With no topology relation, the topology unique ID keeps whatever value
			// CreateTopologyRelations left.
			if (relations != null && relations.Any()) {
                loadTest.TopologyUniqueID = relations.First().Order;
			}
        }

		/// <summary>
		/// Given all relations saved in DB, loop over them and update LT relations info 
		/// </summary>
		/// <param name="loadTest">relation holder</param>
		/// <param name="relations">the relations list for the given LT</param>
        private static void UpdateLTRelations(LoadTest loadTest, IEnumerable<IAssetRelation> relations) {
		    // group relations by type for later loops ease of reach (less searching needed)
			IEnumerable<IGrouping<string, IAssetRelation>> groupedRelations = relations.GroupBy(
			    relation => relation.RelatedType.ToLower());

			UpdateLTRelationsByType(groupedRelations, loadTest, RelatedType.TEST, ScriptsRelationsUpdater);
			UpdateLTRelationsByType(groupedRelations, loadTest, RelatedType.RESOURCE, ResourcesRelationsUpdater);
			UpdateLTRelationsByType(groupedRelations, loadTest, RelatedType.TOPOLOGY, TopologiesRelationsUpdater);            
        }

	    private static void UpdateLTRelationsByType(IEnumerable<IGrouping<string, IAssetRelation>> groupedRelations,
	                                                LoadTest loadTest, RelatedType relatedType, RelationsUpdater relationsUpdater)
	    {
		    IGrouping<string, IAssetRelation> typeRelations = groupedRelations.FirstOrDefault(
			    group => group.Key.ToLower() == relatedType.ToString().ToLower());
		    // Each updater receives null when the test has no relation of that type. Only the
		    // resource updater clears its data in that case.
		    IList<IAssetRelation> typedRelationsList = typeRelations == null ? null : typeRelations.ToList();
		    relationsUpdater(loadTest, typedRelationsList);
	    }

	    #endregion
    }
}
