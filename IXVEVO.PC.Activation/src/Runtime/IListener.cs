using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Runtime
{
    /// <summary>
    /// Interface for listeners for changes in activity status
    /// </summary>
    public interface IListener
    {
        #region Methods

        /// <summary>
        /// called when an activity state is changed 
        /// </summary>
        /// <param name="activityName"></param>
        /// <param name="state"></param>
        void OnActivityStatusUpdate(string activityName, ActivityState state);
        #endregion
    }

    /// <summary>
    /// Extended listener interface allows the listener to access the registry to update it self
    /// </summary>
    public interface IExtendedListener:IListener
    {
        /// <summary>
        /// Set so the listener can unregister itself through the registry.
        /// </summary>
        IListenersRegsitry  Regsitry
        {
            set;
        }
    }

    /// <summary>
    /// Registry of listeners allowing a listener to remove itself
    /// </summary>
    public interface IListenersRegsitry
    {
        void UnRegister(IListener listener);
    }
}
