using System.Collections.Generic;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Runtime
{


    /// <summary>
    /// interface for listener objects to register/unregister for activities status updates
    /// </summary>
    public interface IListenersCollection
    {
        #region Methods
        /// <summary>
        /// Get and set listeners collection 
        /// </summary>
        List<IListener> Listeners
        {
            get;
            set;
        }

        /// <summary>
        /// notify listeners of the collection that the activity state was changed
        /// </summary>
        /// <param name="state"></param>
        /// <param name="activityName"></param>
        void Notify(ActivityState state, string activityName);
        #endregion
    }
}
