using System.Collections.Generic;

namespace IXVEVO.PC.BL.AssetRelations
{
    /// <summary>
    ///     The Assets relations Business Logic API
    /// </summary>
    public interface ITestAssetRelationBL : IAssetRelationBL
    {
        /// <summary>
        /// Gets the QC id list of the related resources.
        /// </summary>
        /// <returns>return Id list
        /// </returns>
        IList<int> GetRelatedResourcesIds();

        /// <summary>
        /// Gets the QC id list of the related monitor profiles.
        /// </summary>
        /// <returns>return Id list
        /// </returns>
        IList<int> GetRelatedMonitorProfileIds();

        /// <summary>
        /// Gets the QC id list of the related topologies.
        /// </summary>
        /// <returns>return Id list
        /// </returns>
        IList<int> GetRelatedTopologyIds();

        /// <summary>
        /// Gets the QC id list of the related Scripts.
        /// </summary>
        /// <returns>return Id list
        /// </returns>
        IList<int> GetRelatedScriptIds();

        /// <summary>
        /// Gets the QC id list of the related Topologies.
        /// </summary>
        /// <returns>return Id
        /// </returns>
        int GetRelatedTopologyId();
    }
}
