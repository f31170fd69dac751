/*
 * Wraps another activity and decides at execution time whether to run it or skip it. The decision
 * comes from an external condition delegate that is given this activity's Context. When no
 * delegate was supplied, it comes from the virtual DoCheckExecuteCondition, which returns true
 * unless a subclass overrides it. Progress from the wrapped activity is re-raised as
 * FlowProgressUpdate with this wrapper as sender, and a skip raises a final Skipped update at 100
 * percent. Cancel, cancel permission, executing state and the real-activity lookup are all
 * forwarded to the wrapped activity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.LT.Logger;
using BaseExceptions = IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Activation.Runtime;

namespace IXVEVO.PC.Activation.Activities
{
    public class ConditionedActivity : SyncActivity, IActivityContainer
    {
        /// <summary>
        /// Assigned once by the constructors, and every override below forwards to it.
        /// </summary>
        private readonly Activity _realActivity;
        /// <summary>
        /// Optional. A null value makes CheckExecuteCondition use DoCheckExecuteCondition.
        /// </summary>
        private readonly Func<IContext, bool> _condition;

        /// <summary>
        /// Progress updates of the real activity
        /// </summary>
        public event ProgressEventHandler FlowProgressUpdate;

        #region Constructors
        /// <summary>
        /// Ctor
        /// </summary>
        public ConditionedActivity()
        {
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="realActivity"></param>
        public ConditionedActivity(Activity realActivity) : base(string.Format("{0} execution condition", realActivity.Name))
        {
            _realActivity = realActivity;
            // Progress is hooked at construction, before any execution, so updates from the
            // wrapped activity reach FlowProgressUpdate from the moment DoExecute runs it.
            RegisterOnRealActivityEvents();
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="realActivity"></param>
        public ConditionedActivity(Activity realActivity, Func<IContext, bool> condtion) : this(realActivity)
        {
            // The chained constructor has already named the wrapper and subscribed to progress, so
            // this only adds the condition.
            _condition = condtion;
        }
        #endregion
        #region Activity overrides

        protected sealed override void DoExecute()
        {
            _logger.Entry("DoExecute");

            // The condition is evaluated when this activity runs, not when it is built, so it sees
            // the Context as it stands at that point.
            if (CheckExecuteCondition())
            {
                _realActivity.Execute();
            }
            else
            {
                // Skip is called on the wrapped activity, rather than leaving it untouched, so its
                // own skip handling runs.
                _realActivity.Skip();
                // This update is synthetic: state Skipped and progress 100. A parent chain that
                // weights this wrapper therefore counts it as complete even though nothing
                // executed.
                OnRealActivityProgressUpdate(_realActivity, new ProgressEventArgs(ActivityState.Skipped, 100, _realActivity.Name));
            }

            _logger.Exit("DoExecute");
        }

        /// <summary>
        /// Adds no shutdown work, and the wrapped activity is not shut down from here.
        /// </summary>
        protected sealed override void DoShutdown()
        {
        }

        protected sealed override void DoCancel()
        {
            // Cancelling the wrapper cancels the wrapped activity.
            _realActivity.Cancel();
        }
        #endregion

        /// <summary>
        /// Returns a value indicating if the real activity should be executed
        /// </summary>
        /// <returns></returns>
        public bool CheckExecuteCondition()
        {
            _logger.Entry("CheckExecuteCondition");

            bool retVal;
            if(_condition == null)
            {
                _logger.Debug("Using interenal condition");
                retVal = DoCheckExecuteCondition();
            }
            else
            {
                _logger.Debug("Using external condition");
                // The delegate's result replaces the internal check entirely.
                retVal = _condition.Invoke(Context);
            }

            _logger.Exit(string.Format("CheckExecuteCondition returned {0}", retVal));
            return retVal;
        }

        /// <summary>
        /// The default allows execution. Subclasses override it to supply a built-in condition,
        /// which is used only when no delegate was passed.
        /// </summary>
        public virtual bool DoCheckExecuteCondition()
        {
            return true;
        }

        #region ProgressUpdates
        private void OnRealActivityProgressUpdate(object sender, ProgressEventArgs e)
        {
            if (FlowProgressUpdate != null)
            {
                // Re-raised with this wrapper as sender, so listeners see the wrapper rather than
                // the wrapped activity.
                FlowProgressUpdate(this, e);
            }
        }
        #endregion

        #region Internal methods

        private void RegisterOnRealActivityEvents()
        {
            // Chain-type activities are subscribed through FlowProgressUpdate and all others
            // through ProgressUpdate. Only one of the two events is hooked.
            if (_realActivity is IChainActivity)
            {
                (_realActivity as IChainActivity).FlowProgressUpdate += OnRealActivityProgressUpdate;
            }
            else
            {
                _realActivity.ProgressUpdate += OnRealActivityProgressUpdate;
            }
        }
        #endregion

        #region override
        internal override bool AllowDoCancel()
        {
            // Cancel permission comes from the wrapped activity, not from this wrapper's own
            // state.
            return _realActivity.AllowDoCancel();
        }


        public override bool IsExecuting
        {
            get
            {
                // Stays true while the wrapped activity runs, even after this wrapper's own
                // DoExecute has returned.
                return base.IsExecuting || _realActivity.IsExecuting;
            }
        }
        #endregion

        #region IActivityHolder implementation
        /// <summary>
        /// Returns a dictionary with all  real activities.
        /// In case the real activity is a holder itself, it will be cracked and the method will be applied again
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, Activity> GetRealActivites()
        {
            Dictionary<string, Activity> activites = new Dictionary<string, Activity>();
            // Nested containers are flattened recursively. For example, wrapping a chain of
            // activities A and B returns entries for A and B, not for the chain itself.
            if(_realActivity is IActivityContainer) 
            {
                IActivityContainer container = _realActivity as IActivityContainer;
                Dictionary<string, Activity> realActivites = container.GetRealActivites();
                foreach (KeyValuePair<string, Activity> pair in realActivites)
                {
                    activites.Add(pair.Key, pair.Value);
                }
            }
            else 
            {
                activites.Add(_realActivity.Name, _realActivity);
            }
            return activites;
        }
        #endregion

        /// <summary>
        /// logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ConditionedActivity));
    }

    
}
