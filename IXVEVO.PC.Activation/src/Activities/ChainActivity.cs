using System;
using System.Collections.Generic;
using System.Linq;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Globalization;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Utils;
using IXVEVO.PC.Activation.Runtime;
using System.Threading;

namespace IXVEVO.PC.Activation.Activities
{
    /// <summary>
    /// Chain of activities that will execute in sequence
    /// An Activity can be added with Add() method, the dependency for each activity (besides the first one) 
    /// will be with the previous one (default dependency is "SuccessfulTermination")
    /// An Activity can also be added with the DependsOn() method for some other type of dependency
    /// 
    /// In the DoExecute method we iterate and execute on all activities (if the are able to execute)
    /// In all flows (sync/async) chain activity will iterate and execute all activities (sync/async) according to it's algorithm  
    /// </summary>
    public class ChainActivity : SyncActivity, IChainActivity, IActivityContainer
    {
        #region members

        /// <summary>
        /// logger
        /// </summary>
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(ChainActivity));

        /// <summary>
        /// Used to wait for activity to be ready to execute
        /// </summary>
        private AutoResetEvent _waiter = new AutoResetEvent(false);
        
        #endregion

        #region Events
        /// <summary>
        /// Implemens IChainActivity event
        /// </summary>
        public event ProgressEventHandler FlowProgressUpdate;

        /// <summary>
        /// A way for inner chains to know when all internal activity shutdown
        /// </summary>
        internal event EventHandler FinalShutdown;
        #endregion

        /// <summary>
        /// Contained collection of activities, it is protected for a future usage for cancelation with shutdown if any of the contained activities is canceled
        /// </summary>
        protected readonly List<Activity> _activites = new List<Activity>();
      
        #region Data Members
        /// <summary>
        /// index of the current activity to execute
        /// </summary>
        private int _currentActivityIndex = 0;

        /// <summary>
        /// used for logging purposes
        /// </summary>
        private string _notReadyActivityName = string.Empty;
        
        /// <summary>
        /// Will be true if one of the activities added with weight
        /// </summary>
        private bool _useWeightedProgress = false;

        /// <summary>
        /// Holds current progress status for each activity 
        /// </summary>
        private readonly Dictionary<string, ProgressInfo> _activitesProgress = new Dictionary<string, ProgressInfo>();

        /// <summary>
        /// Holds current progress precent
        /// </summary>
        private int _currentProgress = 0;
        #endregion

        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="name"><see cref="Activity.Activity()"/></param>
        public ChainActivity(string name) : base(name)
        {
        }
        #endregion

        #region implmenetation
        /// <summary>
        /// Perform the chain activites execution one by one in the required flow (see algorithm class)
        /// </summary>
        protected override void DoExecute()
        {
            _logger.Entry("DoExecute");

            // Checked before any step runs, so a bad weight total fails the chain at once.
            ValidateProgressWeights();

            try
            {
                // Each pass either runs the current step and moves on, or blocks until its
                // dependency changes; cancel is checked only between steps.
                while (_currentActivityIndex < _activites.Count && !Canceled)
                {
                    if (_activites[_currentActivityIndex].IsReadyToExecute)
                    {
                        // For an asynchronous step this only starts it, so later steps may start
                        // while it is still running.
                        _activites[_currentActivityIndex].Execute();

                        //No need to report progress for the first activity
                        if (_currentActivityIndex > 0)
                        {
                            // Example: after the 2nd of 4 steps, index 1 gives round(100*1/4) = 25
                            // percent.
                            ReportProgress();
                        }

                        //Only increment if the activity was dispatched without any exceptions
                        _currentActivityIndex++;
                    }
                    else //Wait for activity that is not ready to execute
                    {
                        // Throws on timeout, and the chain then shuts down everything like any
                        // other activation failure.
                        WaitForActivityToResume(_activites[_currentActivityIndex], _activites[_currentActivityIndex].BeginTimeOut);
                    }
                }
            }
            catch (DependencyActivityFailedException ex)
            {
                // The wrapper exception is dropped; the underlying failure from the step it
                // depends on is rethrown.
                _logger.Info(ex);

                //We must shutdown up all activities in execution, otherwise the Chain activity will never end
                ShutdownAll();      

                //We don't want to throw the DependencyActivityFailedException, but the inner exception
                throw ex.InnerException;
            }
            catch (ActivationException ex) 
            {
                _logger.Info(ex);

                //We must shutdown up all activities in execution, otherwise the Chain activity will never end
                ShutdownAll();
                throw;
            }
            
            _logger.Exit("DoExecute");
        }

        protected void ActivityDependencyChanged(object sender, DependencyEventArgs e)
        {
            _logger.Debug(() => string.Format("Dependency Changed for activity: {0}", e.ActivityName));
            
            // Shutdown closes and nulls the waiter, so a dependency change that arrives late is
            // only logged.
            if(_waiter != null)
            {
                _waiter.Set();
            }
            else 
            {
                _logger.Warn("Waiter was already closed");
            }
        }

        protected void OnFlowProgress(ProgressEventArgs e)
        {
            if (FlowProgressUpdate != null)
            {
                FlowProgressUpdate(this, e);
            }
        }

        public override bool IsExecuting
        {
            get
            {
                // A chain stays executing while any step it holds is still running, even after its
                // own loop ends.
                return base.IsExecuting || ContainedActivitiesAreExceuting();
            }
        }

        protected override void DoShutdown()
        {
            _logger.Entry(string.Format("DoShutdown: {0}", Name));

            if (_waiter != null)
            {
                _waiter.Close();
            }

            // Nulled so ActivityDependencyChanged can tell it was closed, and a second shutdown
            // does not close it again.
            _waiter = null;

            //Inform listeners that chain activity is completely shutdown
            OnFinalActivityShutdown(this, new EventArgs());

            _logger.Exit("DoShutdown");
        }

        protected override void DoCancel()
        {
            for (int i = 0; i < _activites.Count; ++i)
            {
                _activites[i].Cancel();
            }

        }

        internal override bool AllowDoCancel()
        {
            // A finished chain can still be canceled, so cancel still reaches steps that are
            // running in the background.
            return base.AllowDoCancel() || State == ActivityState.Finished;
        }

        protected override void DoSkip()
        {
            foreach (Activity activity in _activites)
            {
                activity.Skip();
            }
        }

        private bool ContainedActivitiesAreExceuting()
        {
            foreach (Activity activity in _activites)
            {
                if(activity.IsExecuting)
                {
                    _logger.Debug(() => string.Format("Reason for executing is {0}", activity.Name));
                    return true;
                }
            }

            return false;
        }
        #endregion


        #region IChainActivity implementation

        /// <summary>
        /// Add activity to the chain as dependent after the last activity added or independent if first activity
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        /// <param name="prevActivitydependency">Exexcution dependency for this activity in relation to its previous added activity</param>
        public void Add(Activity activity, Dependency prevActivitydependency)
        {
            Add(activity, prevActivitydependency, -1d);
        }


        /// <summary>
        /// Add activity to the chain as dependent after the last activity added or independent if first activity
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        /// <param name="prevActivitydependency">Exexcution dependency for this activity in relation to its previous added activity</param>
        /// <param name="weight">The activity's weight in progress precent calculation</param>
        public void Add(Activity activity, Dependency prevActivitydependency, double weight)
        {
            // Each step after the first depends on the step added just before it; the first step
            // has no dependency.
            if(_activites.Count > 0) 
            {
                Activity lastActivity = _activites[_activites.Count - 1];
                activity.DependsOn(lastActivity, prevActivitydependency);
            }

            _activites.Add(activity);
            // Names are dictionary keys here, so adding two steps with the same name throws.
            UpdateActivityProgressWeight(activity, weight);
        }

        /// <summary>
        /// Add activity as independent to execute with the chain
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        public void Add(Activity activity)
        {
            Add(activity, Dependency.None);
        }

        /// <summary>
        /// Add activity as independent to execute with the chain
        /// </summary>
        /// <param name="activity">The activity to add to chain</param>
        /// <param name="weight">The activity's weight in progress precent calculation</param>
        public void Add(Activity activity, double weight)
        {
            Add(activity, Dependency.None, weight);
        }

        /// <summary>
        /// <see cref="IChainActivity.Get"/>
        /// </summary>
        /// <param name="name"><see cref="IChainActivity.Get"/></param>
        /// <returns><see cref="IChainActivity.Get"/></returns>
        public Activity Get(string name)
        {
            // Depth-first search: the first match by name wins, and nested chains are searched
            // where they sit in the order.
            Activity retVal = null;

            foreach (Activity activity in _activites)
            {
                if (activity.Name == name)
                {
                    retVal = activity;
                    break;
                }
                else if (activity is IChainActivity)
                {
                    retVal = (activity as IChainActivity).Get(name);

                    if (retVal != null)
                    {
                        break;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// <see cref="IChainActivity.GetRealActivites"/>
        /// </summary>
        /// <returns><see cref="IChainActivity.GetRealActivites"/></returns>
        public Dictionary<string, Activity> GetRealActivites()
        {
            Dictionary<string, Activity> activites = new Dictionary<string, Activity>();

            foreach (Activity activity in _activites)
            {
                // Containers are flattened into their real steps; a name that repeats across
                // containers makes Add throw.
                if (activity is IActivityContainer)
                {
                    IActivityContainer innerChain = activity as IActivityContainer;

                    Dictionary<string, Activity> innderActivites = innerChain.GetRealActivites();
                    foreach (KeyValuePair<string, Activity> pair in innderActivites)
                    {
                        activites.Add(pair.Key, pair.Value);
                    }
                }
                else
                {
                    activites.Add(activity.Name, activity);
                }
            }

            return activites;
        }

        #endregion

        #region IActivityContainer impmementation
        public void ForceCancel()
        {
            Cancel();
            // Also cancels the shared context, which reaches steps that do not watch this chain's
            // cancel flag.
            Context.Cancel();
        }
        #endregion

        #region private methods
        /// <summary>
        /// Shutdown all contained activities
        /// </summary>
        /// <remarks>
        /// Need to handle two scenarios
        /// 1. The activity hasn't been executed yet, but will be executed (end with either canceled OR 
        /// executing cancel so it also will end with "canceled").
        /// So to avoid waiting for it for ever, we invoke AbortBeforeExecute inorder to force it to end
        /// with "finished" event.
        /// 
        /// 2. The activity is already executing, in this case we must call shutdown 
        /// </remarks>
        private void ShutdownAll()
        {
            _logger.Info(string.Format("ShutdownAll: {0}", Name));
            foreach (Activity activity in _activites)
            {
                // A running step must be shut down; a step that has not started is aborted so it
                // ends instead of waiting forever.
                if (activity.IsExecuting)
                {
                    activity.Shutdown();
                }
                else
                {
                    activity.AbortBeforeExecute();
                }
            }
        }

        private void ReportProgress()
        {
            // Progress by step count only; the weighted progress is reported separately through
            // FlowProgressUpdate.
            int overAllprecent = (int)Math.Round(100 * ((double)_currentActivityIndex / _activites.Count));
            OnProgress(new ProgressEventArgs(ActivityState.Executing, overAllprecent));
        }

        /// <summary>
        /// Wait for not ready activity
        /// </summary>
        /// <param name="activity">The activity to wait for</param>
        /// <param name="timeOutWaiting">The time to wait for the activity to be ready</param>
        private void WaitForActivityToResume(Activity activity, int timeOutWaiting)
        {
            _logger.Entry("WaitForActivityToResume");

            _logger.Debug(() => string.Format("Wating for activity {0} to be ready", activity.Name));

            // The handler is added once per step that is not ready; waiting again on the same step
            // does not subscribe twice.
            if (activity.Name != _notReadyActivityName)
            {
                _notReadyActivityName = activity.Name;
                activity.DependencyUpdate += ActivityDependencyChanged;
                // A change raised before this subscription was lost: check readiness once more.
                _waiter.Set();
            }

            // AutoResetEvent: each dependency change releases one wait, and the loop then checks
            // readiness again.
            if (!_waiter.WaitOne(timeOutWaiting, false))
            {
                throw new ActivityWaitingTimedOutException(_notReadyActivityName);
            }

            _logger.Exit("WaitForActivityToResume");
        }

        private void UpdateActivityProgressWeight(Activity activity, double weight)
        {
            // Once any step has a weight, every later step must have one too; the check does not
            // cover unweighted steps added before.
            if (_useWeightedProgress && weight < 0)
            {
                throw new ActivationException(ResourceManager.ExceptionMessages[StringKey.MsgID1047]);
            }

            _useWeightedProgress = _useWeightedProgress || weight >= 0;

            RegisterOnProgressEvent(activity);

            //Data must be always in the dictionery
            _activitesProgress.Add(activity.Name, new ProgressInfo(weight));

            // Unweighted steps are rebalanced evenly: with 3 entries each weight becomes 100/3,
            // about 33.33.
            if (weight < 0)
            {
                foreach (KeyValuePair<string, ProgressInfo> activityData in _activitesProgress)
                {
                    activityData.Value.Weight = 100D / _activitesProgress.Count;
                }
            }
        }

        private void ValidateProgressWeights()
        {
            if (!_useWeightedProgress)
            {
                return;
            }

            double totalWeight = 0;

            foreach (KeyValuePair<string, ProgressInfo> activityData in _activitesProgress)
            {
                totalWeight += activityData.Value.Weight;
            }

            // Floating point must add up to exactly 100; for example 33.3 + 33.3 + 33.4 may miss
            // it by rounding.
            if (totalWeight != 100)
            {
                throw new ActivationException(ResourceManager.ExceptionMessages[StringKey.MsgID1048]);
            }
        }

        private void RegisterOnProgressEvent(Activity activity)
        {
            // Containers report weighted progress of their own, so the chain listens to their flow
            // events and not to their plain progress.
            if (activity is IActivityContainer)
            {
                (activity as IActivityContainer).FlowProgressUpdate += OnSingleActivityProgressUpdate;
            }
            else
            {
                activity.ProgressUpdate += OnSingleActivityProgressUpdate;
            }
        }

        private void OnSingleActivityProgressUpdate(object sender, ProgressEventArgs e)
        {
            Activity activity = sender as Activity;

            if (activity != null)
            {
                // The key is the sender's name, so a container must raise with itself as sender to
                // be found.
                _activitesProgress[activity.Name].Current = e.Progress;

                double progress = 0;
                foreach (KeyValuePair<string, ProgressInfo> progressData in _activitesProgress)
                {
                    double activityProgress = progressData.Value.GetProgress();

                    if (activityProgress > 0)
                    {
                        progress += activityProgress;
                        _logger.Debug(() => string.Format("Progress for: {0} is: {1}", progressData.Key, activityProgress));
                    }
                }

                // Rounded up and capped at 100, and raised only when the whole-percent value
                // changes.
                int newProgress = (int)Math.Min(Math.Ceiling(progress), 100);

                if (_currentProgress != newProgress)
                {
                    _currentProgress = newProgress;
                    _logger.Debug(() => string.Format("Total progress for: {0} is: {1}", this.Name, _currentProgress));
                    OnFlowProgress(new ProgressEventArgs(ActivityState.Executing, newProgress, activity.Name));
                }

            }
        }

        private void OnFinalActivityShutdown(object sender, EventArgs e)
        {
            // FinalShutdown is held back until no step is running; each step still running calls
            // back here when it shuts down.
            if (!IsExecuting)
            {
                if (FinalShutdown != null)
                {
                    Helper.SafeRaiseEvent(() => FinalShutdown(this, new EventArgs()));
                }

                FinalShutdown = null;
                FlowProgressUpdate = null;
            }
            else
            {
                Dictionary<string, Activity> realActivites = GetRealActivites();

                foreach (KeyValuePair<string, Activity> activityInfo in realActivites)
                {
                    if (activityInfo.Value.IsExecuting)
                    {
                        // A step still running when a later shutdown comes gets the handler added
                        // again, so this may run more than once.
                        activityInfo.Value.Shutdowned += OnFinalActivityShutdown;
                        _logger.Debug(() => string.Format("Activity {0} is still runing, wait for it for final shutdown ", activityInfo.Value.Name));
                    }
                }
            }
        }
        
        #endregion
    }
}
