/*
 * Holds the state of one activation: a status map keyed by activity name, a table of named values
 * and an optional recorded status map from an earlier run. ActivationEnvironment creates it for an
 * id, keeps it in a shared dictionary and makes it the thread's current context while an
 * ActivationScope is open. Status reports go first to the listeners and then into the status map.
 * AdviseContinue reads the recorded map to tell an activity whether to run, resume, skip, fail or
 * cancel.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Activation.Runtime
{
    /// <summary>
    /// The context is used through a chain of flow activities to keep activities data
    /// </summary>
    public class Context : IContext
    {

        #region Members

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Context));

        /// <summary>
        /// Id of the context
        /// </summary>
        private readonly string _uId;

        /// <summary>
        /// All activities execution status
        /// </summary>
        private readonly ActivitiesStatusMap _statusMap;
        
        /// <summary>
        /// Activities state data
        /// </summary>
        private readonly Dictionary<string, Object> _values = new Dictionary<string, object>();
        
        /// <summary>
        /// The recorded state of the flow
        /// </summary>
        private ActivitiesStatusMap _recordedStatusMap;

        /// <summary>
        /// the listeners cllecton 
        /// </summary>
        private readonly IListenersCollection _listenersCollection;


        #endregion

        #region Constructors

        /// <summary>
        /// internal ctor
        /// </summary>
        /// <param name="uId"></param>
        internal Context(string uId)
        {
            _uId = uId;
            // Validation is on, so a backward state change is logged as an error, but the new
            // state is stored all the same.
            _statusMap = new ActivitiesStatusMap(true);
            _listenersCollection = ListenersCollection.GetListenersCollection();
        }

        /// <summary>
        /// internal ctor, a context of its own under a new GUID (as a scope without an id)
        /// </summary>
        internal Context() : this(Guid.NewGuid().ToString())
        {
        }

        #endregion

        #region Interface implementation

        public string UID
        {
            get { return _uId; }
        }

        public ActivitiesStatusMap StatusMap
        {
            get
            {
                return _statusMap;
            }
        }
    
        public  ActivitiesStatusMap RecordedStatusMap
        {
            get { return _recordedStatusMap; }
            set { _recordedStatusMap = value; }
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if(!(obj is Context))
            {
                return false;
            }

            Context otherContext = obj as Context;
            // Identity is the id alone, matching GetHashCode, so two contexts built for the same
            // id are equal.
            return _uId.Equals(otherContext._uId);
        }

        public override int GetHashCode()
        {
            return _uId.GetHashCode();
        }

        public void UpdateActivityStatus(String name, ActivityState state, int progress)
        {
            // Listeners hear about the report before the map stores it; after Cancel, an Executing
            // report makes the map throw ActivationCanceledException, and by then the listeners
            // have already been told.
            _listenersCollection.Notify(state, name);
            _statusMap.UpdateActivityStatus(name, state, progress);
        }

        public void UpdateActivityStatus(string name, ActivityState state, int progress, object data)
        {
            _listenersCollection.Notify(state, name);
            _statusMap.UpdateActivityStatus(name, state, progress, data);
        }

        public ActivityState GetActivityState(String name)
        {
            return _statusMap.GetActivityState(name);
        }

        /// <summary>
        /// A missing name and a stored null read the same, since setting null only removes the
        /// entry and never stores it.
        /// </summary>
        public Object this[String name]
        {
            get
            {
                if (_values.ContainsKey(name))
                {
                    return _values[name];
                }

                return null;
            }
            set
            {
                if (_values.ContainsKey(name))
                {
                    _values.Remove(name);
                }

                if (value != null)
                {
                    _values.Add(name, value);
                }
            }
        }

        public void ClearAll()
        {
            _values.Clear();
        }

        public void Cancel()
        {
            _logger.Debug(() => { return string.Format("Activation under context {0} was caceled", _uId); });
            // Cancel only sets a flag in the status map; running activities meet it when they next
            // report Executing, which then throws.
            _statusMap.CancelActivation();
        }

        /// <summary>
        /// Without a recorded map every activity runs. With one, the last recorded state picks the
        /// action; a name never recorded reads as a fresh status whose state is Created, the enum's
        /// first member, so that activity also runs.
        /// </summary>
        public ExecutionAction AdviseContinue(Activity activity)
        {
            ExecutionAction action = ExecutionAction.Execute;

            //first check we have recored data
            if (_recordedStatusMap != null)
            {
                ActivityState lastActivityState = _recordedStatusMap.GetActivityState(activity.Name);
                switch (lastActivityState)
                {
                    // A recorded Dummy leaves the default Execute in place.
                    case ActivityState.Dummy:
                        break;

                    case ActivityState.Created:
                    case ActivityState.Initializing:
                        action = ExecutionAction.Execute;
                        break;

                    // An activity caught mid-run in the recording is resumed rather than started
                    // over.
                    case ActivityState.Executing:
                        action = ExecutionAction.Resume;
                        break;
                    case ActivityState.Finished:
                        // A finished chain is run again, while a finished single activity is
                        // skipped.
                        if (activity is IChainActivity)
                        {
                            action = ExecutionAction.Execute;
                        }
                        else
                        {
                            action = ExecutionAction.Skip;
                        }
                        break;
                    case ActivityState.Error:
                        action = ExecutionAction.Fail;
                        break;

                    case ActivityState.Skipped:
                        action = ExecutionAction.Skip;
                        break;

                    case ActivityState.Canceled:
                        action = ExecutionAction.Cancel;
                        break;
                   
                    default:
                        action = ExecutionAction.Execute;
                        break;
                }
            }
            return action;
        }

        public bool IsFlowExecuting()
        {
            return true;
        }

        #endregion
    }
}
