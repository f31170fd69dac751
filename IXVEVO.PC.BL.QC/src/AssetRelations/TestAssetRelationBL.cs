using IXVEVO.PC.BL.AssetRelations;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.QC.AssetRelations
{
    /// <summary>
    /// This class allows to perform all the operations for Test AssetRelations.
    /// </summary>
    public class TestAssetRelationBL : AssetRelationBL, ITestAssetRelationBL
    {
        /// <summary>
        /// Test asset relations constructor.
        /// </summary>
        /// <param name="testId"></param>
        public TestAssetRelationBL(int testId) : base("tests", testId) { }
        
        /// <summary>
        /// Gets the related resource ids for the test.
        /// </summary>
        /// <returns>List<br/> return null if unavailable or an empty list </returns>
        public IList<int> GetRelatedResourcesIds()
        {
            // Returns null when the test has no related resources.
            return GetRelatedIds(RelatedType.RESOURCE);
        }

        /// <summary>
        /// Gets the related monitor profiles for the test.
        /// </summary>
        /// <returns></returns>
        public IList<int> GetRelatedMonitorProfileIds()
        {
            // This queries the Resource type, the same as GetRelatedResourcesIds.
            return GetRelatedIds(RelatedType.RESOURCE);
        }

        /// <summary>
        /// Gets the related topology for the test.
        /// </summary>
        /// <returns>List<br/> return null if unavailable or an empty list</returns>
        public IList<int> GetRelatedTopologyIds()
        {
            return GetRelatedIds(RelatedType.TOPOLOGY);
        }

        /// <summary>
        /// Gets the related script for the test
        /// </summary>
        /// <returns>List<br/>null if relations are not found</returns>
        public IList<int> GetRelatedScriptIds()
        {
            return GetRelatedIds(RelatedType.TEST);
        }

        /// <summary>
        /// Gets the related topology for the test
        /// </summary>
        /// <returns>The first related topology id<br/>0 if relations are not found</returns>
        public int GetRelatedTopologyId()
        {
            IList<int> ids = GetRelatedIds(RelatedType.TOPOLOGY);
            // Returns 0 when no topology is related. When several are related, the first one in
            // server order is returned.
            return (ids != null && ids.Count > 0) ? ids[0] : 0;
        }
    }
}
