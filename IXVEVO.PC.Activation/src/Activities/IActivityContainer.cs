using System.Collections.Generic;

namespace IXVEVO.PC.Activation.Activities
{
    /// <summary>
    /// Represents a non leaf level activity type
    /// </summary>
    public interface IActivityContainer
    {
        #region events

        /// <summary>
        /// Event called with progress percent as argument every 100% progress was done by the activity
        /// </summary>
        event ProgressEventHandler FlowProgressUpdate;


        /// <summary>
        /// Retrive the list of activivites after all levels of containers where eliminated
        /// </summary>
        /// <returns></returns>
        Dictionary<string, Activity> GetRealActivites();
        #endregion
    }
}
