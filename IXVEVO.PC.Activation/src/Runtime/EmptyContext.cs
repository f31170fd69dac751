/*
 * Serves as the current context when no scope is open on the thread, and CurrentContext builds a
 * new one on each call. Status reports only reach the listeners and nothing is stored. Every state
 * reads as Dummy, every value reads as null, and AdviseContinue always says Execute. Asking for
 * either status map throws an ActivationException.
 */
using System;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.Activation.Runtime
{
    class EmptyContext : IContext
    {
        /// <summary>
        /// Id of the context
        /// </summary>
        private readonly string _uId;

        /// <summary>
        /// the listeners cllecton 
        /// </summary>
        private readonly IListenersCollection _listenersCollection;

        #region Constructors

        public EmptyContext()
        {
            _listenersCollection = ListenersCollection.GetListenersCollection();
            // Every instance carries the same fixed UID.
            _uId = "EmptyContext";
        }

        #endregion

        #region Interface implmentation

        public string UID
        {
            get { return _uId; }
        }

        public ActivitiesStatusMap StatusMap
        {
            get
            {
                throw new ActivationException(ResourceManager.ExceptionMessages[StringKey.NotEmplemented]);
            }
        }


        public void UpdateActivityStatus(string name, ActivityState state, int progress)
        {
            // Listeners are still notified, so status changes are observable without a scope, but
            // the state is not kept.
            _listenersCollection.Notify(state, name);
            
        }

        public void UpdateActivityStatus(string name, ActivityState state, int progress, object data)
        {
            _listenersCollection.Notify(state, name);
        }

        public ActivityState GetActivityState(string name)
        {
            // Dummy for any name, since nothing is recorded.
            return ActivityState.Dummy;
        }

        public Object this[string name]
        {
            get
            {
                return null;
            }
            set
            {
                // Assigned values are dropped; a later read returns null.
                ;
            }
        }

        public void ClearAll()
        {
        }

        public void Cancel()
        {
           
        }

        public ActivitiesStatusMap RecordedStatusMap
        {
            get
            {
                throw new ActivationException(ResourceManager.ExceptionMessages[StringKey.RecordedStatusMapNotEmplemented]);
            }
            set
            {
                throw new ActivationException(ResourceManager.ExceptionMessages[StringKey.RecordedStatusMapNotEmplemented]);
            }
        }
        #endregion

        public ExecutionAction AdviseContinue(Activity activity)
        {
            return ExecutionAction.Execute;
        }
    }
}
