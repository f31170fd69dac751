using System;
using System.Threading;
using System.Collections.Generic;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Activation.Utils;
using IXVEVO.PC.Activation.Runtime;
using IXVEVO.PC.Globalization;
using Dorvevia.VersionInfo;

namespace IXVEVO.PC.Activation.Activities
{
    #region State
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Activity error description
        /// </summary>
        public Exception Error;
        public string ActivityName;

        public ErrorEventArgs(Exception err,string activityName)
        {
            Error = err;
            ActivityName = activityName;
        }
    }

    /// <summary>
    /// Provides progress event information.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="progress">The progress.</param>
        public ProgressEventArgs(ActivityState state, int progress)
        {
            State = state;
            Progress = progress;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="data">The data.</param>
        public ProgressEventArgs(ActivityState state, int progress, object data)
        {
            State = state;
            Progress = progress;
            Data = data;
        }

        /// <summary>
        /// A null third argument binds to this overload rather than the object one, because string
        /// is the more specific type.
        /// </summary>
        public ProgressEventArgs(ActivityState state, int progress, string originActivityName)
        {
            State = state;
            Progress = progress;
            OriginActivityName = originActivityName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="description">The description.</param>
        public ProgressEventArgs(ActivityState state, string description)
        {
            State = state;
            Description = description;
        }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public ActivityState State { get;set; }

        /// <summary>
        /// Gets or sets the progress.
        /// </summary>
        /// <value>The progress.</value>
        public int Progress { get; set; }

        public string OriginActivityName { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        public object Data { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; }
    }

    public class ProgressWithTotalEventArgs : ProgressEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressWithTotalEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="total">The total.</param>
        public ProgressWithTotalEventArgs(ActivityState state, int progress, int total) :
            base(state, progress)
        {
            Total = total;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressWithTotalEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="total">The total.</param>
        /// <param name="data">The data.</param>
        public ProgressWithTotalEventArgs(ActivityState state, int progress, int total, object data) :
            base(state, progress, data)
        {
            Total = total;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressWithTotalEventArgs"/> class.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="progress">The progress.</param>
        /// <param name="total">The total.</param>
        /// <param name="originActivityName">The origin activity name.</param>
        public ProgressWithTotalEventArgs(ActivityState state, int progress, int total, string originActivityName) :
            base(state, progress, originActivityName)
        {
            Total = total;
        }

        public int Total { get; set; }
    }

    /// <summary>
    /// Provides end event information.
    /// </summary>
    public class EndEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EndEventArgs"/> class.
        /// </summary>
        /// <param name="activityName">The activity name.</param>
        public EndEventArgs(string activityName)
        {
            ActivityName = activityName;
        }

        public string ActivityName { get; set; }
    }

    /// <summary>
    /// Dependency event args
    /// </summary>
    public class DependencyEventArgs : EventArgs
    {
        public DependencyEventArgs(string activityName, ActivityEndState endState)
        {
            ActivityName = activityName;
            EndState = endState;
        }

        public ActivityEndState EndState { get; set; }
        public string ActivityName { get; set; }
    }
    #endregion

    #region Activity
    /// <summary>
    ///  Activity base class representing activity's abstraction
    ///  Defines the base role of Activity in Activation framework
    ///  The root defiened as activity with no predeccessor
    /// </summary>
    public abstract class Activity
    {
        #region Private data items
        /// <summary>
        /// 120000 ms is two minutes. It is used only when CancelWaitTimeOut is true.
        /// </summary>
        private const int CANCEL_WAIT_TIMEOUT = 120000;

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(Activity)); 

        /// <summary>
        /// The backing fields are private so that ClearEventsHandlers and TryLockExecution can null
        /// them, while callers can only add or remove handlers.
        /// </summary>
        private event EventHandler BeginExecuteEvent;
        private event EventHandler EndExecuteEvent;
        private event ErrorEventHandler ExecuteErrorEvent;
        private event ProgressEventHandler ProgressUpdateEvent;
        private event EventHandler AbortedEvent;
        private event EventHandler ActivityCanceledEvent;
        private event DependencyEventHandler DependencyUpdateEvent;
        private event EventHandler ShutdownedEvent;

        public event EventHandler BeginExecute
        {
            add
            {
                BeginExecuteEvent += value;
            }
            remove
            {
                BeginExecuteEvent -= value;
            }
        }

        public event EventHandler EndExecute
        {
            add
            {
                EndExecuteEvent += value;
            }
            remove
            {
                EndExecuteEvent -= value;
            }
        }

        public event ErrorEventHandler ExecuteError
        {
            add
            {
                ExecuteErrorEvent += value;
            }
            remove
            {
                ExecuteErrorEvent -= value;
            }
        }

        public event ProgressEventHandler ProgressUpdate
        {
            add
            {
                ProgressUpdateEvent += value;
            }
            remove
            {
                ProgressUpdateEvent -= value;
            }
        }

        public event EventHandler Aborted
        {
            add
            {
                AbortedEvent += value;
            }
            remove
            {
                AbortedEvent -= value;
            }
        }

        /// <summary>
        /// Raised when activity plan was canceled
        /// </summary>
        public event EventHandler ActivityCanceled
        {
            add
            {
                ActivityCanceledEvent += value;
            }
            remove
            {
                ActivityCanceledEvent -= value;
            }
        }

        internal event DependencyEventHandler DependencyUpdate
        {
            add
            {
                DependencyUpdateEvent += value;
            }
            remove
            {
                DependencyUpdateEvent -= value;
            }
        }

        internal event EventHandler Shutdowned
        {
            add
            {
                ShutdownedEvent += value;
            }
            remove
            {
                ShutdownedEvent -= value;
            }
        }

        /// <summary>
        /// These hold activity names, not instances. Activities match by Name, as Equals also does.
        /// </summary>
        protected List<string> _precondtionActivities = new List<string>();
        protected List<string> _allowedFailedActivities = new List<string>();
        protected List<string> _allowedAbortedActivities = new List<string>();
        protected List<string> _racingActivities = new List<string>();

        /// <summary>
        /// -1 is passed on to WaitOne and STAMethod as an unbounded wait.
        /// </summary>
        protected int _timeOut = -1;
        private int _beginTimeOut = -1;
        private bool _unboundedFullDependency;

        private ActivityState _state = ActivityState.Created;
        protected string _name;
        private bool _canceled;
        private bool _ended;

        /// <summary>
        /// This placeholder is used only when a dependency is in Error before any OnDependentError
        /// has replaced it.
        /// </summary>
        private Exception _lastError = new Exception(ResourceManager.ExceptionMessages[StringKey.CL_UnknownDependencyError]);
        private ActivitiesRace _race = ActivitiesRace.Empty;

        protected IContext _context;
        #endregion

        #region Execution sync members
        private readonly object _lockObject = new object();

        /// <summary>
        /// _isLocked and _lockWaiter are set together under _lockObject in TryLockExecution.
        /// </summary>
        private bool _isLocked;
        private AutoResetEvent _lockWaiter;
        /// <summary>
        /// Created only by Cancel when WaitForEndExecuteInCancel is true, and signalled by
        /// HandleCancelWaitScenario.
        /// </summary>
        protected AutoResetEvent _lockCancelWaiter = null;
        #endregion

        #region Constructors
        public Activity(string name)
        {
            Init(name);
        }

        /// <summary>
        /// added dependency name and type by constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dependentOnActivity"></param>
        /// <param name="dependencyType"></param>
        public Activity(string name, Activity dependentOnActivity, Dependency dependencyType)
            : this(name)
        {
            DependsOn(dependentOnActivity, dependencyType);
        }

        public Activity(string name, Activity dependentOnActivity)
            : this(name, dependentOnActivity, Dependency.Completion)
        {
        }

        protected Activity()
        {
            Init(GetType().Name);
        }

        private void Init(string name)
        {
            // If activity is independent it should have its own context
            if (Independent)
            {
                // Init runs from the base constructor and reads the virtual Independent, so an
                // override runs before the derived constructor body. It must not rely on derived
                // fields.
                _context = new Context(); // observer of other activities
            }
            else
            {
                _context = ActivationEnvironment.CurrentContext;
            }

            _name = name;

            //subactivities should not associated to execution context
            State = ActivityState.Created;
        }

        #endregion

        #region Protected event invocation methods
        /// <summary>
        /// Called when [begin execute].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnBeginExecute(EventArgs e)
        {
            _logger.Info(string.Format("Execution started for activity: {0}", Name));
            // state and progress update first
            OnProgress(new ProgressEventArgs(ActivityState.Executing, 0));

            if (BeginExecuteEvent != null)
            {
                Helper.SafeRaiseEvent(() => BeginExecuteEvent(this, e));
            }
        }

        /// <summary>
        /// Called when [end execute].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnEndExecute(EventArgs e)
        {
            _logger.Info(string.Format("Execution ended for activity: {0}",Name));
            // The activity leaves its race before Finished is reported, on the error path as well.
            _race.Retire(this);
            OnProgress(new ProgressEventArgs(ActivityState.Finished, 100));
            if (EndExecuteEvent != null)
            {
                Helper.SafeRaiseEvent(() => EndExecuteEvent(this, e));
            }

            // When operation ended resources need to be released
            Shutdown();
        }

        /// <summary>
        /// Called when [execute error].
        /// </summary>
        /// <param name="e">The <see cref="IXVEVO.PC.Activation.Activities.ErrorEventArgs"/> instance containing the event data.</param>
        protected virtual void OnExecuteError(Activities.ErrorEventArgs e)
        {
            _logger.Info(string.Format("Execution Error in activity: {0}", Name));
            _race.Retire(this);
            // The exception travels as Data.
            OnProgress(new ProgressEventArgs(ActivityState.Error, ExecutionStatus.ERROR_PROGRESS, e.Error));
            if (ExecuteErrorEvent != null)
            {
                Helper.SafeRaiseEvent(() => ExecuteErrorEvent(this, e));
            }
            // When operation ended resources need to be released
            Shutdown();
        }

        /// <summary>
        /// Called when [progress].
        /// </summary>
        /// <param name="e">The <see cref="IXVEVO.PC.Activation.Activities.ProgressEventArgs"/> instance containing the event data.</param>
        protected virtual void OnProgress(ProgressEventArgs e)
        {
            if (ProgressUpdateEvent != null)
            {
                Helper.SafeRaiseEvent(() => ProgressUpdateEvent(this, e));
            }

            // _state changes only after ProgressUpdate handlers have run, so those handlers still
            // read the previous State.
            lock (_lockObject)
            {
                _state = e.State;
                _context.UpdateActivityStatus(Name,e.State,e.Progress,e.Data);
            }
        }

        /// <summary>
        /// Triggers the progress.
        /// </summary>
        /// <param name="progress">The progress.</param>
        /// <returns></returns>
        internal bool TriggerProgress(int progress)
        {
            // Progress is forwarded only while Executing. A false result tells the caller it was
            // dropped.
            bool _res = (_state == ActivityState.Executing);
            if (_res)
            {
                OnProgress(new ProgressEventArgs(ActivityState.Executing, progress));
            }
            return _res;
        }

        /// <summary>
        /// This raises Aborted, so dependents record the Aborted end state.
        /// </summary>
        protected virtual void OnCaceled(EventArgs e)
        {
            State = ActivityState.Canceled;

            if (AbortedEvent != null)
            {
                Helper.SafeRaiseEvent(() => AbortedEvent(this, new EventArgs()));
            }
        }

        protected virtual void OnDependencyChanged(DependencyEventArgs e)
        {
            _logger.Entry(string.Format("OnDependencyChanged for activity {0}, EndState: {1}", Name, e.EndState));

            // A dependency counts as met when it succeeded, or when it failed or aborted and that
            // outcome was allowed. Allowances are one-shot: the name leaves the allowed lists once
            // it is used. The lists are changed under the lock CheckDependencies reads them in, as
            // this runs on the ending activity's thread.
            lock (_precondtionActivities)
            if (e.EndState == ActivityEndState.Succedded ||
                (e.EndState == ActivityEndState.Failed && _allowedFailedActivities.Contains(e.ActivityName)) ||
                (e.EndState == ActivityEndState.Aborted && _allowedAbortedActivities.Contains(e.ActivityName)))
            {
                // Removing the name is what lets CheckDependencies return true once the list is
                // empty. List.Remove drops only one occurrence, so a name added twice needs two
                // end notifications.
                _precondtionActivities.Remove(e.ActivityName);

                if (_allowedAbortedActivities.Remove(e.ActivityName))
                {
                    _context.StatusMap.AllowFailurOrAbortForEnding(e.ActivityName);
                }
                if (_allowedFailedActivities.Remove(e.ActivityName))
                {
                    _context.StatusMap.AllowFailurOrAbortForEnding(e.ActivityName);
                }
            }

            if (DependencyUpdateEvent != null)
            {
                // Unlike the other events this one is raised directly, not through
                // Helper.SafeRaiseEvent, so a handler exception propagates out of
                // OnDependencyChanged.
                DependencyUpdateEvent(this, e);
            }

            _logger.Exit(string.Format("OnDependencyChanged for activity {0}", Name));
        }

        private void OnShutdown(EventArgs e)
        {
            if (ShutdownedEvent != null)
            {
                Helper.SafeRaiseEvent(() => ShutdownedEvent(this, e));
            }
            // Shutdowned handlers fire once and are then dropped.
            ShutdownedEvent = null;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Starts the execute flow.
        /// </summary>
        protected void StartExecuteFlow()
        {
            // The order is: enter Executing, run what the context advises, then block while
            // TryLockExecution holds this activity.
            OnBeginExecute(EventArgs.Empty);

             
            AdvisedExecute();
            WaitForUnLock();
        
        }

        /// <summary>
        /// Does the resume.
        /// </summary>
        protected virtual void DoResume()
        {
            _logger.Entry("DoResume");
            DoExecute();
            _logger.Exit("DoResume");
        }

        /// <summary>
        /// Does the cancel.
        /// </summary>
        protected virtual void DoCancel()
        {
        }

        #endregion

        #region Skip & Optional handling
        internal void Skip()
        {
            _logger.Entry(string.Format("Skip {0}", _name));
            
            // State becomes Skipped before Aborted is raised, so a dependent that does not allow
            // aborts finds Skipped and throws in CheckDependencies.
            State = ActivityState.Skipped;
            DoSkip();

            if (AbortedEvent != null)
            {
                Helper.SafeRaiseEvent(() => AbortedEvent(this, new EventArgs()));
            }
            _logger.Exit("Skip");
        }

        /// <summary>
        /// Handles skipping scenario
        /// </summary>
        protected virtual void DoSkip()
        {
            // Release any resources here...
        }


        #endregion

        #region Dependable Activities events
        private void OnDependentEnd(object sender, EventArgs e)
        {
            _logger.Entry(string.Format("OnDependentEnd {0}", _name));
            OnDependencyChanged(new DependencyEventArgs(((Activity)sender).Name, ActivityEndState.Succedded));
            _logger.Exit(string.Format("OnDependentEnd {0}", _name));
        }

        private void OnDependentError(object sender, ErrorEventArgs e)
        {
            _logger.Entry(string.Format("OnDependentError {0}", _name));
            // The error is stored before OnDependencyChanged so that the message CheckDependencies
            // builds carries the real failure. It holds the last error from any dependency, not
            // one per name.
            _lastError = e.Error;
            OnDependencyChanged(new DependencyEventArgs(((Activity)sender).Name, ActivityEndState.Failed));
            _logger.Exit(string.Format("OnDependentError {0}", _name));
        }


        private void OnDependentAbort(object sender, EventArgs e)
        {
            _logger.Entry(string.Format("OnDependentAbort {0}", _name));
            OnDependencyChanged(new DependencyEventArgs(((Activity)sender).Name, ActivityEndState.Aborted));
            _logger.Exit(string.Format("OnDependentAbort {0}", _name));
        }
        #endregion

        #region Lock Execution
        /// <summary>
        /// The lock makes the state check and the waiter setup atomic. Locking succeeds only while
        /// the activity is Created, Initializing or Executing.
        /// </summary>
        internal bool TryLockExecution(bool disableEndingEvents)
        {
            _logger.Entry("TryLockExecution");
            bool _res = false;
            lock (_lockObject)
            {
                if (State == ActivityState.Created || 
                    State == ActivityState.Initializing ||
                    State == ActivityState.Executing)
                {
                    _lockWaiter = new AutoResetEvent(false);
                    _isLocked = true;
                    _res = true;

                    // This drops every EndExecute and ExecuteError subscriber, including the
                    // handlers dependents registered through DependsOn.
                    if (disableEndingEvents)
                    {
                        // material extension waited for dependencies to complete
                        // while readers/hp extension raised after all dependency completed
                        EndExecuteEvent = null;
                        ExecuteErrorEvent = null;
                    }
                }
            }
            _logger.Exit("TryLockExecution", _res);
            return _res;
        }

        internal void UnLockExecution()
        {
            _logger.Entry(string.Format("UnLockExecution {0}", _name ));
            lock (_lockObject)
            {
                if (_isLocked)
                {
                    // Execution can continue
                    _isLocked = false;
                    // An AutoResetEvent stays signalled when no thread is waiting, so an unlock
                    // that comes before WaitForUnLock is not lost.
                    _lockWaiter.Set();
                }
            }
            _logger.Exit(string.Format("UnLockExecution {0}", _name));
        }

        protected void WaitForUnLock()
        {
            _logger.Entry(string.Format("WaitForUnLock {0}", _name));
            // With _timeOut -1 the wait is unbounded. On the async path the TimeoutException
            // reaches OnExecComplete through EndInvoke and is reported as an execution error.
            if (_isLocked && (!_lockWaiter.WaitOne(_timeOut)))
            {
                throw new TimeoutException(ResourceManager.ExceptionMessages[StringKey.CL_ExecutionTimeoutExpired]);
            }
            _logger.Exit(string.Format("WaitForUnLock {0}", _name));
        }

        internal void AbortBeforeExecute()
        {
            // Only an activity that has not begun is skipped here. Once it is Initializing it has
            // to be cancelled instead.
            if (_state == ActivityState.Created)
            {
                _logger.Info(string.Format("Activity {0} aborted before it begun", _name));
                Skip();
            }
        }
        #endregion

        #region Public members

        /// <summary>
        /// Gets or sets the name of the activity.
        /// </summary>
        /// <value>The name of the activity.</value>
        public string Name 
        {
            get
            {
                return _name;
            }
            protected set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the activity is ready to execute.
        /// </summary>
        /// <value><c>true</c> if ready to execute; otherwise, <c>false</c>.</value>
        public virtual bool IsReadyToExecute
        {
            get
            {
                // Short-circuit order matters: TakeTheLead is called only for an activity that is
                // idle and whose dependencies are met. CheckDependencies may throw instead of
                // returning.
                return (!IsExecuting && CheckDependencies() && CheckRace());
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is executing].
        /// </summary>
        /// <value><c>true</c> if [is executing]; otherwise, <c>false</c>.</value>
        public virtual bool IsExecuting
        {
            get
            {
                return (_state == ActivityState.Executing || _state == ActivityState.Initializing);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is canceled.
        /// </summary>
        /// <value><c>true</c> if this instance is canceled; otherwise, <c>false</c>.</value>
        public bool Canceled
        {
            get { return _canceled; }
        }

        /// <summary>
        /// Gets the time out in miliseconds.
        /// </summary>
        /// <value>The time out.</value>
        public virtual int TimeOut 
        {
            get 
            {
                return _timeOut;
            }
        }

        public virtual int BeginTimeOut
        {
            get
            {
                return _beginTimeOut;
            }
            set
            {
                _beginTimeOut = value;
            }
        }

        public ActivityState State
        {
            get
            {
                return _state;
            }
            set
            {
                lock (_lockObject)
                {
                    _state = value;
                    // The setter leaves the stored progress unchanged.
                    _context.UpdateActivityStatus(_name, _state, ExecutionStatus.IGNORED_PROGRESS);
                }
            }
        }

        public virtual bool Independent
        {
            get
            {
                return false;
            }
        }

        public virtual bool WaitForEndExecuteInCancel
        {
            get
            {
                return false;
            }
        }

        public virtual bool CancelWaitTimeOut
        {
            get
            {
                return false;
            }
        }

        public bool Ended
        {
            get
            {
                return _ended;
            }
        }

        #endregion

        #region Public Shutdown/Cancel/Execute methods
        /// <summary>
        /// Shutdowns this instance.
        /// </summary>
        public void Shutdown()
        {
            _logger.Debug(() => string.Format("Shutdown activity {0}", Name));
            // Aborted and Shutdowned survive this clearing. Shutdowned is cleared in OnShutdown
            // after it fires.
            ClearEventsHandlers();

            if (_lockWaiter != null)
            {
                // The wait handles are closed on every call, even when the activity has already
                // ended.
                _lockWaiter.Close();
                _lockWaiter = null;
            }

            if (_lockCancelWaiter != null)
            {
                // A Cancel still waiting for the end of execution is released before the
                // waiter is closed.
                _lockCancelWaiter.Set();
                _lockCancelWaiter.Close();
                _lockCancelWaiter = null;
            }

            // This is a fast exit taken without the lock. The check is repeated under the lock so
            // that DoShutdown runs at most once.
            if (_ended)
            {
                return;
            }

            bool _locked = false;
            try
            {
                {
                    // With the ref overload, finally releases the monitor only if it was actually
                    // taken.
                    Monitor.Enter(_lockObject, ref _locked);
                    if (!_ended)
                    {
                        _logger.Debug(() => string.Format("Call DoShutdown for activity {0}", Name));
                        DoShutdown();
                        // _ended is set before OnShutdown, so a handler that calls Shutdown
                        // returns early. If DoShutdown throws, _ended stays false and a later call
                        // runs it again.
                        _ended = true;
                        OnShutdown(new EventArgs());
                    }
                }
            }
            finally
            {
                if (_locked)
                {
                    Monitor.Exit(_lockObject);
                }
            }
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            // ActivityCanceled handlers run before _canceled is set, so they still read Canceled
            // as false.
            if (_canceled)
            {
                return;
            }
            if (ActivityCanceledEvent != null)
            {
                Helper.SafeRaiseEvent(() => ActivityCanceledEvent(this, new EventArgs()));
            }
            AutoResetEvent cancelWaiter = null;
            if (WaitForEndExecuteInCancel)
            {
                cancelWaiter = new AutoResetEvent(false);
                _lockCancelWaiter = cancelWaiter;
            }
            _canceled = true;
            _logger.Debug(() => string.Format("Cancel activity {0}", Name));

            // Only a running activity gets DoCancel and the Canceled state. Otherwise Aborted is
            // still raised below and State is left unchanged.
            if (AllowDoCancel())
            {
                _logger.Debug(() => string.Format("Allow DoCancel for:{0}", Name));

                // This blocks the caller until HandleCancelWaitScenario signals, or for at most
                // CANCEL_WAIT_TIMEOUT when CancelWaitTimeOut is true. An activity that ends in
                // Error then skips DoCancel and Aborted.
                if (WaitForEndExecuteInCancel)
                {
                    bool retval;
                    try
                    {
                        if (CancelWaitTimeOut)
                        {
                            retval = cancelWaiter.WaitOne(CANCEL_WAIT_TIMEOUT);
                        }
                        else
                        {
                            retval = cancelWaiter.WaitOne();
                        }
                    }
                    catch (ObjectDisposedException)
                    {
                        // Shutdown closes the waiter only after execution has ended.
                        retval = true;
                    }
                    _logger.Info(string.Format("Exit from wait with exit code {0}",(retval? "success" : "timeout")));
                    if (State == ActivityState.Error)
                    {
                        _logger.Info(string.Format("Abort cancel since activity {0} is in error state.", Name));
                        return;
                    }
                }

                DoCancel();
                State = ActivityState.Canceled;
            }
            else
            {
                _logger.Debug(() => string.Format("Denay DoCancel for:{0}", Name));
            }

            if (AbortedEvent != null)
            {
                Helper.SafeRaiseEvent(() => AbortedEvent(this, new EventArgs()));
            }
        }

        internal virtual bool AllowDoCancel()
        {
            return IsExecuting;
        }

        /// <summary>
        /// Check if activity meets dependencies
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckDependencies()
        {
            bool retValue = true;

            // Ended dependencies that were accepted are already removed, so any remaining name
            // means not ready. The loop throws for failed or stopped names and otherwise returns
            // false.
            if (_precondtionActivities.Count == 0)
            {
                return retValue;
            }

            lock (_precondtionActivities)
            foreach (var activityName in _precondtionActivities)
            {
                var state = _context.GetActivityState(activityName);

                switch (state)
                {
                    // Allowed failures are removed in OnDependencyChanged; one whose event has not
                    // arrived yet (the state is published first) is waited for, not failed.
                    case ActivityState.Error:
                        {
                            if (_allowedFailedActivities.Contains(activityName)) break;
                            throw new DependencyActivityFailedException(
                                string.Format(ResourceManager.ExceptionMessages[StringKey.CL_DependencyFailed],
                                                _name, activityName,_lastError.Message), 
                                _lastError);
                        }
                    case ActivityState.Skipped:
                    case ActivityState.Canceled:
                        {
                            if (_allowedAbortedActivities.Contains(activityName)) break;
                            throw new DependencyActivityFailedException(
                                string.Format(ResourceManager.ExceptionMessages[StringKey.CL_DependencyAborted],
                                      _name, activityName, state),
                                new ActivationException(string.Format("Activity {0} stopped with state: {1}", activityName, state)));
                        }
                }
            }

            return false;
        }

        private bool CheckRace()
        {
            return _race.TakeTheLead(this);
        }

        protected void AdvisedExecute()
        {
            // The context decides how to run. Fail throws an ActivationException with no message.
            // Skip does nothing, so the flow goes straight on to WaitForUnLock. Any other value
            // runs DoExecute.
            ExecutionAction _action = Context.AdviseContinue(this);

            switch (_action)
            {
                case ExecutionAction.Execute:
                    {
                        DoExecute();
                    }
                    break;
                case ExecutionAction.Resume:
                    {
                        DoResume();
                    }
                    break;
                case ExecutionAction.Fail:
                    {
                        throw new ActivationException();
                    }
                case ExecutionAction.Cancel:
                    {
                        Cancel();
                    }
                    break;
                case ExecutionAction.Skip:
                    {
                        //Continue
                    }
                    break;
                default:
                    {
                        DoExecute();
                    }
                    break;
            }
        }


        #endregion

        #region Activities Settings

        /// <summary>
        /// Dependency with advanced dependency types - "Activity termination reason"
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="dependencyType"></param>
        public void DependsOn(Activity activity, Dependency dependencyType)
        {
            switch (dependencyType)
            {
                case Dependency.Completion:
                    DependsOn(activity);
                    break;
                case Dependency.Full:
                    // Count is checked before DependsOn adds, so the reset to 0 happens only for
                    // the first precondition of any kind. BeginTimeOut becomes the largest
                    // dependency TimeOut, for example 5000 and then 3000 gives 5000. A dependency
                    // with TimeOut -1 sets it to -1, and later ones leave it there.
                    if (_precondtionActivities.Count == 0)
                    {
                        BeginTimeOut = 0; // will wait only for the first activity
                    }
                    DependsOn(activity);

                    if (activity.TimeOut == -1)
                    {
                        // no need to calc
                        BeginTimeOut = -1;
                        _unboundedFullDependency = true;
                    }
                    else if (!_unboundedFullDependency)
                    {
                        BeginTimeOut = Math.Max(activity.TimeOut,BeginTimeOut);
                    }
                    break;
                case Dependency.AllowFailure:
                    _allowedFailedActivities.Add(activity.Name);
                    DependsOn(activity);
                    break;
                case Dependency.AllowFailureOrAbort:
                    _allowedFailedActivities.Add(activity.Name);
                    _allowedAbortedActivities.Add(activity.Name);
                    DependsOn(activity);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Dependency between this activity and other
        /// </summary>
        /// <param name="activity"></param>
        public void DependsOn(Activity activity)
        {
            _logger.Entry("DependsOn");
            _logger.Debug(() => string.Format("Activity {0} is dependent on activity {1}", this.Name, activity.Name));
            _precondtionActivities.Add(activity.Name);
            activity.EndExecute += OnDependentEnd;
            activity.ExecuteError += OnDependentError;
            activity.Aborted += OnDependentAbort;
            _logger.Exit("DependsOn");
        }

        internal void InRaceWith(Activity activity)
        {
            _logger.Entry("InRaceWith");
            _logger.Debug(() => string.Format("Activity {0} is race with activity {1}", this.Name, activity.Name));
            // Each racer name is registered once. When the racer begins first, OnRaceLost turns it
            // into an AllowFailure dependency of this activity.
            if (_racingActivities.Contains(activity.Name))
                return;

            _racingActivities.Add(activity.Name);
            activity.BeginExecute += OnRaceLost; // Activity that begins execution sooner rules
            _logger.Exit("InRaceWith");
        }

        private void OnRaceLost(object sender, EventArgs e)
        {
            // Still waiting and one of the racers began execution
            if (_state == ActivityState.Created)
            {
                // This applies only while this activity has not started. From then on it waits for
                // the racer to end, and a racer that is skipped or canceled makes
                // CheckDependencies throw.
                DependsOn(sender as Activity, Dependency.AllowFailure);
            }
        }

        internal bool IsDependentOn(Activity activity)
        {
            return _precondtionActivities.Contains(activity.Name);
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        protected IContext Context
        {
            get { return _context; }
        }

        internal ActivitiesRace Race
        {
            set { _race = value; }
        }
        #endregion

        #region Helpers
        private void ClearEventsHandlers()
        {
            BeginExecuteEvent = null;
            EndExecuteEvent = null;
            ExecuteErrorEvent = null;
            ProgressUpdateEvent = null;
            DependencyUpdateEvent = null;
            ActivityCanceledEvent = null;
        }

        /// <summary>
        /// In cancel scenario, execute must terminate (right or wrong), thereby ExecuteActivity for subActivity will release
        /// this method returns before DoExecute is really over, and DoCancel is called shortly afterwards.
        /// this will case to a race between DoExecute and DoCancel. (and may create a race between DoExecute and Ending of activity.) 
        /// so when this is't the case, the execute will release the lock and execute activity wiil not end in case execute didn't finished yet.
        /// this may cause to deadlock.
        /// </summary>
        protected void HandleCancelWaitScenario()
        {
            // If no waiter was created or it was already closed, Set throws and the error is only
            // logged.
            if (WaitForEndExecuteInCancel && Canceled)
            {
                try
                {
                    _lockCancelWaiter.Set();
                }
                catch(Exception e)
                {
                    _logger.Error(string.Format("Failed to set _lockCancelWaiter for activity {0}. Exception: {1}", this.Name, e));
                }
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Two distinct instances with the same Name are equal, and GetHashCode agrees with this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is Activity))
                return false;

            Activity ac = obj as Activity;

            return this.Name.Equals(ac.Name);
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }
        #endregion

        #region Abstracts
        /// <summary>
        /// Does the execute.
        /// </summary>
        protected abstract void DoExecute();

        /// <summary>
        /// Does the shutdown.
        /// </summary>
        protected abstract void DoShutdown();


        /// <summary>
        /// Implements the mechanism of execution
        /// </summary>
        public abstract void Execute();
        #endregion

    }

    /// <summary>
    /// Represents asynchronous activity. Activated within its own thread
    /// </summary>
    public abstract class AsyncActivity : Activity
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AsyncActivity));

        protected IAsyncResult _execResult;

        public bool RunAsSTA { get; set; }

        #region Constructors
        protected AsyncActivity(string name)
            : base(name)
        {
        }

        protected AsyncActivity()
            : base()
        {
        }

        /// <summary>
        /// added name and type by constructor
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dependentOnActivity"></param>
        /// <param name="dependency"></param>
        protected AsyncActivity(string name, Activity dependentOnActivity, Dependency dependency)
            : base(name, dependentOnActivity, dependency)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public sealed override void Execute()
        {
            _logger.Entry("Execute");

            // Starts only when the activity is idle and not canceled. An Execute call while
            // running marks it Canceled and raises Aborted. An already canceled activity does
            // nothing.
            if (!IsExecuting && !Canceled)
            {
                // IsExecuting is true from Initializing on, also before BeginInvoke has returned
                // _execResult, so a Cancel from another thread in between is not denied.
                State = ActivityState.Initializing;

                _logger.Info(string.Format("Start async Execution of activity: {0}", Name));

                ExcMethod _handler = null;

                // Register event handler and start delegating
                if(RunAsSTA)
                {
                    // StartExecuteFlow runs on a new STA thread while the pool thread waits for it
                    // up to _timeOut.
                    STAMethod _staMethod = new STAMethod(StartExecuteFlow, _timeOut);
                    _handler = new ExcMethod(_staMethod.Invoke);
                }
                else
                {
                    _handler = new ExcMethod(StartExecuteFlow);
                }

                // Delegate BeginInvoke runs the handler on a thread-pool thread and calls
                // OnExecComplete when it finishes. The delegate is passed as state so that
                // EndInvoke can be called on it.
                _execResult = _handler.BeginInvoke(OnExecComplete, _handler);
            }
            else if(!Canceled)
            {
                OnCaceled(new EventArgs());
            }
            _logger.Exit("Execute");
        }

        /// <summary>
        /// Called when [exec complete].
        /// </summary>
        /// <param name="ar">The ar.</param>
        protected void OnExecComplete(IAsyncResult ar)
        { 
            _logger.Entry("OnExecComplete");
            // Exec complete
            ExcMethod _del = (ExcMethod)ar.AsyncState;

            bool _continue = false;

            try
            {
                // EndInvoke rethrows whatever StartExecuteFlow threw, including the
                // TimeoutException from WaitForUnLock.
                _del.EndInvoke(ar);

                // A canceled run never calls OnEndExecute, so EndExecute is not raised and
                // dependents learn of the end only through Aborted from Cancel. After
                // OnExecuteError the else branch calls Shutdown again, but the _ended check makes
                // that second call end early.
                if (!Canceled)
                {
                    _continue = true;
                }
                else
                {
                    _logger.Debug(new LoggingFunc<Object>(()=>
                        {return string.Format("Activity {0} was canceled, OnEndExecute will not be called", Name);}));
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Failed to execute activity {0}",Name),e);
                OnExecuteError(new Activities.ErrorEventArgs(e, Name));
            }

            //Done Ok, cleanup first
            if (_continue)
            {
                OnEndExecute(EventArgs.Empty);
            }
            else
            {
                // This runs before Shutdown because Shutdown closes _lockCancelWaiter. On the
                // error path it also releases a waiting Cancel, which then sees State Error and
                // returns without calling DoCancel.
                HandleCancelWaitScenario();
                Shutdown();
            }

            _logger.Exit("OnExecComplete");
        }

        #endregion

        #region Overrides
        public override bool IsExecuting
        {
            get
            {
                bool _res = true;
                if (_execResult != null)
                {
                    // This is true only while the asynchronous call is pending and the base state
                    // is Initializing or Executing (a call BeginInvoke has not returned yet, or one
                    // whose completion callback has not yet ended it, counts as pending). Before
                    // Execute it is false.
                    _res = !_execResult.IsCompleted || !Ended;
                }
                return (_res && base.IsExecuting);
            }
        }
        #endregion
    }

    /// <summary>
    /// Runs a method on a dedicated STA thread, waits for it up to a timeout, and rethrows that
    /// thread's exception on the caller's thread.
    /// </summary>
    internal class STAMethod
    {
        private readonly AutoResetEvent _waiter;
        private readonly ExcMethod _method;
        private Exception _innerException;
        private readonly int _timeOut;

        public STAMethod(ExcMethod method, int timeOut)
        {
            _waiter = new AutoResetEvent(false);
            _method = method;
            _timeOut = timeOut;
        }

        public void Invoke()
        {    
            try
            {
                Thread _thread = new Thread(InvokeAsSTA);
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();
                // If the wait times out, Invoke throws a TimeoutException while the STA thread
                // keeps running.
                if (!_waiter.WaitOne(_timeOut, false))
                {
                    throw new TimeoutException(ResourceManager.ExceptionMessages[StringKey.CL_ExecutionTimeoutExpired]);
                }
            }
            finally
            {
                _waiter.Close();
            }

            if (_innerException != null)
            {
                throw _innerException;
            }
        }

        private void InvokeAsSTA()
        {
            try
            {
                _method();
            }
            catch (Exception ex)
            {
                // The exception is captured so it can be rethrown by Invoke. An unhandled
                // exception on this thread would end the process.
                _innerException = ex;
            }
            finally
            {
                // Set is skipped when Invoke has already closed the handle after a timeout.
                if (!_waiter.SafeWaitHandle.IsClosed)
                {
                    try
                    {
                        _waiter.Set();
                    }
                    catch (ObjectDisposedException)
                    {
                        // Invoke closed the handle after the check.
                    }
                }
            }
        }
    }
    #endregion
}
