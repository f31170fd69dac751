/*
 * Watches one main activity and turns status-map updates into flow-level events and a blocking
 * wait. On construction it subscribes to the current context's status map, registers the main
 * activity with ActivationEnvironment under a flow id built from the name and context UID, and
 * forwards progress from the main activity. Each update that reaches a final state may raise
 * FlowError or ActivitEnd. Once the main activity is no longer executing, the flow ends: the
 * observer unsubscribes, unregisters the flow, raises FlowEnded and releases any thread blocked in
 * WaitUntilFlowEnd.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Utils;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.Activation.Runtime
{
    /// <summary>
    /// Carries the flow's outcome; Success is false when an activity error marked the flow as
    /// failed.
    /// </summary>
    public class FlowEndEventArgs : EventArgs
    {
        private readonly bool _success;

        public FlowEndEventArgs(bool success)
        {
            this._success = success;
        }

        public bool Success => this._success;
    }

    public class FlowObserver
    {
        public event FlowEndEventHandler FlowEnded;
        public event ErrorEventHandler FlowError;
        public event ActivitEndEventHandler ActivitEnd;
        public event ProgressEventHandler FlowProgress;
        private readonly Activity _mainActivity;
        private readonly ActivitiesStatusMap _statusMap;
        /// <summary>
        /// Set by the first error whose status does not accept failure or abort on ending; never
        /// cleared.
        /// </summary>
        private bool _failed = false;
        private bool _ended = false;
        private AutoResetEvent _waiter;
        /// <summary>
        /// Starts at construction and is moved to the main activity's BeginExecute, so time limits
        /// count from the start of execution once it begins.
        /// </summary>
        private DateTime _startTime = DateTime.Now;
        private readonly string _name;
        private readonly string _flowId;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(FlowObserver));
        /// <summary>
        /// States after which an activity is done; only updates carrying one of these are examined.
        /// </summary>
        private readonly List<ActivityState> _finalStates = new List<ActivityState>() { ActivityState.Finished,
            ActivityState.Skipped, ActivityState.Error, ActivityState.Canceled };
        /// <summary>
        /// Exceptions already reported through FlowError, so each exception instance is raised only
        /// once.
        /// </summary>
        private readonly List<Exception> _allErrors = new List<Exception>();
        private Exception _failingError;

        public FlowObserver(Activity mainActivity) : this(mainActivity , string.Format("{0} flow",mainActivity.Name) )
        {
        }

        public FlowObserver(Activity mainActivity, string name)
        {
            this._name = name;
            this._mainActivity = mainActivity;
            _logger.Debug(() =>
            {
                return string.Format("Observing activity {0}", this._mainActivity.Name);
            });
            this._statusMap = ActivationEnvironment.CurrentContext.StatusMap;
            this._statusMap.ActivityUpdate += this.OnActivityUpdate;
            // Example: name "Import flow" in a context with UID 7 gives Name=Import flow|Ctx=7, so
            // observers with the same name in the same context share one id.
            this._flowId = string.Format("Name={0}|Ctx={1}", this._name, ActivationEnvironment.CurrentContext.UID);
            ActivationEnvironment.RegisterFlow(this._flowId , this._mainActivity as IActivityContainer);
            mainActivity.BeginExecute += this.OnMainBeginExecute;
            // A chain reports whole-flow progress through FlowProgressUpdate; other activities
            // report through their own ProgressUpdate.
            if(mainActivity is IChainActivity)
            {
                var chain = mainActivity as IChainActivity;
                chain.FlowProgressUpdate += this.OnFlowProgress;
            }
            else
            {
                mainActivity.ProgressUpdate += this.OnFlowProgress;
            }
            
        }

        private void OnFlowProgress(object sender, ProgressEventArgs e)
        {
           
            // Checked first because invoking an event that has no subscribers throws
            // NullReferenceException.
            if(this.FlowProgress != null)
            {
                Helper.SafeRaiseEvent(() => 
                    this.FlowProgress.Invoke(this, e));
                
            }
        }

        private void OnMainBeginExecute(object sender, EventArgs e)
        {
            this._startTime = DateTime.Now;
        }

        public string FlowID => this._flowId;

        /// <summary>
        /// Errors and finishes are reported before the end check, so subscribers see the last
        /// activity's event ahead of FlowEnded. Example: a Skipped update while the main activity
        /// is still executing raises nothing; the same update after it stops ends the flow.
        /// </summary>
        private void OnActivityUpdate(object sender, ActivityUpdateEventArgs e)
        {
            _logger.Entry("OnActivityUpdate");
            if(this._finalStates.Contains(e.State))
            {
                
                _logger.Debug(()=>string.Format("Activity {0} state = {1}", e.ActivityName, e.State));
                if (e.State == ActivityState.Error)
                {
                    OnFlowError(e.ActivityName);
                }
                if (e.State == ActivityState.Finished)
                {
                    OnActivitEnd(e.ActivityName) ;
                }
                if (!this._mainActivity.IsExecuting)
                {
                    OnFlowEnded();
                }
            }
            _logger.Exit("OnActivityUpdate");
        }

        private void OnFlowEnded()
        {
            _logger.Entry("OnFlowEnded");
            // Stops listening first: a new run under the same flow id may start once the waiter
            // is released, and its updates must not end this flow again.
            this._statusMap.ActivityUpdate -= this.OnActivityUpdate;
            // Unregistered before _ended is set, so a waiter that returns on _ended finds the
            // flow id free for a new run.
            ActivationEnvironment.UnRegisterFlow(this._flowId);
            this._ended = true;
            _logger.Info(string.Format("{0} ended",_name));
            if(this.FlowEnded != null)
            {
                Helper.SafeRaiseEvent(() => 
                    this.FlowEnded.Invoke(this , new FlowEndEventArgs(!this._failed)));
            }
            // FlowEnded is raised before the waiter is released. The fence pairs with the one in
            // WaitUntilFlowEnd: either this sees the waiter or the waiter sees _ended.
            Thread.MemoryBarrier();
            if(this._waiter != null)
            {
                this._waiter.Set();
            }
            // Handlers are dropped after the end, so subscribers get no further progress or flow
            // events from this observer.
            this.FlowEnded = null;
            this.FlowError = null;
            this.ActivitEnd = null;
            this.FlowProgress = null;
            _logger.Exit("OnFlowEnded");
        }

        private void OnFlowError(string activityName)
        {
            _logger.Entry("OnFlowError");
            ExecutionStatus status = _statusMap.GetActivityStatus(activityName);
            // Status data that is not an Exception leaves activityError null; the flow can still
            // fail, but then there is no error for WaitUntilFlowEnd to throw.
            var  activityError = status.Data as Exception;
            // Without FlowError subscribers, errors are neither raised nor recorded in _allErrors.
            if (FlowError != null) 
            {
                if(activityError != null)
                {
                    if (!this._allErrors.Contains(activityError)) {
                        Helper.SafeRaiseEvent(() => FlowError.Invoke(this, new ErrorEventArgs(activityError, activityName)));
                        this._allErrors.Add(activityError);
                    }
                }
                else
                {
                    _logger.Warn(string.Format("Activity {0} failed without passing error", activityName));
                }
                
            }
            if (!this._failed && (!status.AcceptFailurOrAbortOnEnding))
            {
                this._failed = true;
                this._failingError = activityError;
                _logger.Debug(() =>
                {
                    return string.Format("{0} set flow to failed", activityName);
                });
                
            }
            _logger.Exit("OnFlowError");
        }

        private void OnActivitEnd(string activityName)
        {
            if(this.ActivitEnd != null)
            {
                Helper.SafeRaiseEvent(() => 
                    this.ActivitEnd.Invoke(this, new EndEventArgs(activityName)));
            }
        }


       
        /// <summary>
        /// -1 waits with no time limit and never throws for a failed flow.
        /// </summary>
        public void WaitUntilFlowEnd()
        {
            WaitUntilFlowEnd(-1);
        }

        public void WaitUntilFlowEnd(int maxFlowDuration)
        {
            WaitUntilFlowEnd(maxFlowDuration, false);
        }

        /// <summary>
        /// maxFlowDuration is in milliseconds and counts from _startTime, not from this call. With
        /// throwOnFailure set, a recorded failing error is rethrown after the wait, including when
        /// the flow had already ended.
        /// </summary>
        public void WaitUntilFlowEnd(int maxFlowDuration, bool throwOnFailure  )
        {
            _logger.Entry("WaitUntilFlowEnd");
            if(!this._ended)
            {
                this._waiter = new AutoResetEvent(false);
                // A flow that ended before the waiter existed could not signal it, so _ended is
                // read again once the waiter is visible.
                Thread.MemoryBarrier();
                bool success = this._ended;
                TimeSpan tillNow = DateTime.Now - this._startTime;
                if(maxFlowDuration != -1)
                {
                    // Example: a 10000 ms limit with 4000 ms already elapsed leaves a 6000 ms
                    // wait. If no time remains, the timeout is thrown without waiting unless the
                    // flow has already ended.
                    maxFlowDuration = (maxFlowDuration - (int)Math.Round(tillNow.TotalMilliseconds));
                    if(maxFlowDuration > 0)
                    {
                        success = success || this._waiter.WaitOne(maxFlowDuration);
                    }
                }
                else
                {
                    success = success || this._waiter.WaitOne();
                }
                // The event is closed and cleared after each wait, so a later call creates a fresh
                // one.
                this._waiter.Close();
                this._waiter = null;
                if (!success)
                {  
                    // The reported duration is the remaining time computed above, not the limit
                    // that was passed in.
                    throw new TimeoutException(string.Format(ResourceManager.ExceptionMessages[StringKey.TimeoutingForTheRootActivityExecutionToFinish],
                        this._mainActivity.Name, TimeSpan.FromMilliseconds(maxFlowDuration).ToString("g")));
                }

            }
            else
            {
                _logger.Info(string.Format("Flow {0} already ended so do not wait", _name));
            }
            if (throwOnFailure && this._failed && this._failingError != null)
            {
                _logger.Info("Failing error will be thrown");
                throw this._failingError;
            }
            _logger.Exit("WaitUntilFlowEnd");
        }
    }
}
