using System;
using System.Collections.Generic;
using IXVEVO.PC.Security.SSO;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;
using IXVEVO.PC.LT.Model.RunStats;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.LT.Model
{
    /// <summary>
    /// Holds the status of RunConfiguration
    /// </summary>
    [Serializable()]
    public class RunConfiguration : IRunStorageKey
    {
        #region events
        /// <summary>
        /// The delegate is [NonSerialized] because subscribers are live objects and are not carried
        /// across; a deserialized copy starts with no handlers.
        /// </summary>
        [NonSerialized]
        private RunDataChangedEventHandler runDataChangedEvent;

        /// <summary>
        /// Subscribing and unsubscribing use lock-free compare-and-swap loops, so concurrent
        /// threads can change handlers without losing one another's changes.
        /// </summary>
        public event RunDataChangedEventHandler RunDataUpdated
        {
            add
            {
                RunDataChangedEventHandler oldHandler;
                RunDataChangedEventHandler assumedValue;
                do
                {
                    oldHandler = runDataChangedEvent;
                    // Delegates are immutable, so Combine builds a new list. CompareExchange
                    // publishes it only if no other thread replaced the field in the meantime;
                    // otherwise the loop retries with the new value.
                    RunDataChangedEventHandler newHandler = System.Delegate.Combine(oldHandler, value) as RunDataChangedEventHandler;
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref runDataChangedEvent, newHandler, oldHandler);
                }
                while ((object)assumedValue != (object)oldHandler);
            }
        
            remove
            {
                RunDataChangedEventHandler oldHandler;
                RunDataChangedEventHandler assumedValue;
                do
                {
                    oldHandler = runDataChangedEvent;
                    // Removing a handler that was never added returns the same list, so the swap
                    // does nothing harmful and the loop ends.
                    RunDataChangedEventHandler newHandler = System.Delegate.Remove(oldHandler, value) as RunDataChangedEventHandler;
                    assumedValue = System.Threading.Interlocked.CompareExchange(ref runDataChangedEvent, newHandler, oldHandler);
                }
                while ((object)assumedValue != (object)oldHandler);
            }
        }

        #endregion

		/// <summary>
		/// LoadTest to be ran
		/// </summary>
		public LoadTest LoadTest
		{
			get { return _loadTest; }
			// Raises the change event on every assignment, even when the same LoadTest is set
			// again.
			set { _loadTest = value; OnRunDataUpdate(); }
		}

		#region contexts
        protected AppContext _context;

		#endregion

		#region constructors...

		/// <summary>
		/// Constructor for CheckrunstatusresponderThread, scriptdownloader, scriptuploader and runresultdeleter
		/// </summary>
		/// <param name="qcRunId"></param>
		/// <param name="pcRunId"></param>
		/// <param name="pcsUrl"></param>
		public RunConfiguration(int qcRunId, int pcRunId, string pcsUrl, int dpTaskID, int reportID)
			: this(qcRunId, pcRunId, pcsUrl)
		{
			// The dp task and report ids are only set through this constructor; elsewhere they
			// stay at -1.
			_dpTaskID = dpTaskID;
			_reportID = reportID;
		}


        /// <summary>
        /// Constructor for RunHandlerMain.LoadRunConfiguration
        /// </summary>
        /// <param name="qcLoadTestId"></param>
        /// <param name="qcRunId"></param>
        /// <param name="pcRunId"></param>
        /// <param name="pcsUrl"></param>
        public RunConfiguration(int qcLoadTestId, int qcRunId, int pcRunId, string pcsUrl)
           : this(qcRunId, pcRunId, pcsUrl)
        {
            _qcLoadTestId = qcLoadTestId;
        }

        /// <summary>
        /// Constructor for RunHandlerMain.LoadPotentiallyFinishedRunConfigFromPC
        /// </summary>
        /// <param name="qcRunId"></param>
        /// <param name="pcRunId"></param>
        /// <param name="pcsUrl"></param>
        public RunConfiguration(int qcRunId, int pcRunId, string pcsUrl)
            : this(pcRunId, -1)
        {
            // Chains to the scheduler constructor with labRunId -1, so the context, status and
            // start time are initialized before these fields.
            _qcRunId = qcRunId;
            _pcsUrl = pcsUrl;
            _postRunActions = PostRunAction.DoNothing;
            // Update and UpdateLastReportedRunStatistics dereference this field, so configurations
            // made only through the (pcRunId, labRunId) constructor must set it before those
            // calls.
            _lastReportedRunStatistics = new RunStatisticsClassArgs();
        }

        protected int _qcLoadTestId = -1;
        protected int _qcRunId = -1;
        protected string _pcsUrl = string.Empty;

        /// <summary>
        /// Constructor for scheduler.
        /// </summary>
        /// <param name="pcRunId"></param>
        /// <param name="labRunId"></param>
        public RunConfiguration(int pcRunId, int labRunId)
        {
            // The context must be cloned first, because QCDomain, QCProjectName and QCSName read
            // from and write to _context.
            InitContext();
            _pcRunId = pcRunId;
            _labRunId = labRunId;
            _runStatus = RunStatus.Unknown;
			_scenarioStartTime = DateTime.MinValue;
        }

		/// <summary>
		/// builds the context state for the new run
		/// </summary>
		protected void InitContext()
		{
			//internal service call, therefore there is no external web call context!
			//but we will use our current thread context. this context will be set to defalt by AppInit when service call finished
			//we need context only to access Authenticator, thus all other parameters are not relevant
            _context = AppContext.Current.Clone() as AppContext;
		}
        #endregion

		#region basic methods

		/// <summary>
		/// Merges values field by field: null or empty strings, -1 ids and Unknown status are
		/// treated as "not provided" and keep the current value. PostRunActions and
		/// ScenarioStartTime are always overwritten.
		/// </summary>
		public void Update(RunConfiguration newConfiguration)
		{
			if (!String.IsNullOrEmpty(newConfiguration.PCSUrl))
				PCSUrl = newConfiguration.PCSUrl;
			if (!String.IsNullOrEmpty(newConfiguration.QCDomain))
				QCDomain = newConfiguration.QCDomain;
			if (!String.IsNullOrEmpty(newConfiguration.QCProjectName))
				QCProjectName = newConfiguration.QCProjectName;
			if (newConfiguration.QCLoadTestId > -1)
				QCLoadTestId = newConfiguration.QCLoadTestId;
			if (newConfiguration.QCRunId > -1)
				QCRunId = newConfiguration.QCRunId;
			PostRunActions = newConfiguration.PostRunActions;
			if (newConfiguration.Status != RunStatus.Unknown)
				Status = newConfiguration.Status;
			// Stores a copy so the two configurations never share one statistics object.
			if (!_lastReportedRunStatistics.IsEqual(newConfiguration.LastReportedRunStatistics))
			{
				LastReportedRunStatistics = newConfiguration.LastReportedRunStatistics.Copy();
			}
			ScenarioStartTime = newConfiguration.ScenarioStartTime;
		}


		/// <summary>
        /// Called every time we get an update on statistics from controller - 
        /// we want to keep one copy of latest statistics per run
        /// </summary>
        public void UpdateLastReportedRunStatistics(RunStatisticsClassArgs newStats)
        {
            // This is a reference comparison. When a different object comes in, its entries are
            // merged key by key, so statistics that are missing in newStats keep their last value.
            if (_lastReportedRunStatistics != newStats)
            {
                // copy class with new stats
                foreach (RunStatistics statID in newStats.RunStatistics.Keys)
                {
                    _lastReportedRunStatistics.RunStatistics[statID] = newStats.RunStatistics[statID];
                }
            }
        }

        /// <summary>
        /// Used to reset time not to timeout
        /// </summary>
        public void Ping()
        {
            // Uses local time; SecondsSinceLastPinged compares against DateTime.Now as well, so
            // the two must stay in the same time base.
            _lastAccessed = DateTime.Now;
        }
        #endregion

        # region properties

        public double SecondsSinceLastPinged
        {
            get
            {
                return (DateTime.Now - _lastAccessed).TotalSeconds;
            }
        }

        #region QC strings
        public string QCDomain
        {
            get
            {
                return _context.Domain;
            }
            set
            {
                // Writes to the cloned context, not to the thread's current context, so other runs
                // are not affected.
                _context.Domain = value;
            }
        }

        public string QCProjectName
        {
            get
            {
                return _context.Project;
            }
            set
            {
                _context.Project = value;
            }
        }

        public int QCLoadTestId
        {
            get
            {
                return _qcLoadTestId;
            }
            internal set
            {
                _qcLoadTestId = value;
            }
        }

        public int QCRunId
        {
            get
            {
                return _qcRunId;

            }
            internal set
            {
                _qcRunId = value;
            }
        }

        public string PCSUrl
        {
            get
            {
                return _pcsUrl;
            }
            set
            {
                // Notifies subscribers only when the value actually changes, to avoid sending
                // empty change events.
                if (_pcsUrl != value)
                {
                    _pcsUrl = value;
                    OnRunDataUpdate();
                }
            }
        }

        /// <summary>
        /// Is run currently being examined in orphan checking?
        /// </summary>
        public bool IsCurrentlyUnderOrphanRunCheck
        {
            get
            {
                return _isCurrentlyUnderOrphanRunCheck;
            }
            set
            {
                _isCurrentlyUnderOrphanRunCheck = value;
            }
        }

        #endregion

        public string QCSName
        {
            get
            {
                return _context.UriPrefix;

            }
            set
            {
                _context.UriPrefix = value;
            }
        }

        public int PCRunId
        {
            get
            {
                // There is no setter because the run id is the identity passed in every
                // RunDataChangedEventArgs.
                return _pcRunId;
            }
            //only set in the ctor
        }

        public int LabRunId
        {
            get
            {
                return _labRunId;
            }
            set
            {
                _labRunId = value;
            }
        }

        public object Listener
        {
            get
            {
                return _listener;
            }
            set
            {
                _listener = value;
            }
        }

        public object ScriptDownloader
        {
            get
            {
                return _scriptDownloader;
            }
            set
            {
                _scriptDownloader = value;
            }
        }

        public object RunDeployActivity
        {
            get
            {
                return _runDeployActivity;
            }
            set
            {
                _runDeployActivity = value;
            }
        }

        public PostRunAction PostRunActions
        {
            get
            {
                return _postRunActions;
            }
            set
            {
                if (_postRunActions != value)
                {
                    _postRunActions = value;
                    OnRunDataUpdate();
                }
            }
        }

        public RunStatus Status
        {
            get
            {
                return _runStatus;
            }
            set
            {
                if (_runStatus != value)
                {
                    _runStatus = value;
                    OnRunDataUpdate();
                }
            }
        }

		/// <summary>
        /// This flag can be set to one of the 3 pre-defined values at any time and then read from any instance of RunConfiguration for the respective run 
        /// (all instances are synchronized between themselves).
        /// Current values of this flag are:
        /// NotInitialized (default)
        /// Initialized stop (set when stop button is pressed)
        /// Soft stop (set by PC Service when a user selects Stop after End Run option from TestRunsMonitor UI)
        /// Hard Stop (set by PC Service in case a run is set to be stopped immediately - e.g. a run timed out in spite that it was succesfully ended with PCSaaS, or a run reached its duration specified in the scheduling info)
        /// </summary>
        public StopMode StopState
        {
            get
            {
                return _runStopState;
            }
            set
            {
                // Unlike most setters this one raises no change event, and the field is
                // [NonSerialized], so a deserialized copy falls back to StopMode's default value.
                _runStopState = value;
            }
        }

        public RunStatisticsClassArgs LastReportedRunStatistics
        {
            get
            {
                return _lastReportedRunStatistics;
            }
            set
            {
                _lastReportedRunStatistics = value;
            }
        }

		/// <summary>
		/// Service call context
		/// </summary>
		public AppContext Context
		{
			get
			{
				return _context;
			}
		}

        public int WorkerProcessId
        {
            get
            {
                return _workerProcessID;
            }
            set
            {
                if (_workerProcessID != value)
                {
                    _workerProcessID = value;
                    OnRunDataUpdate();
                }
            }
        }

        public int ReportId
        {
            get { return _reportID; }
        }

        public int DpTaskID
        {
            get { return _dpTaskID; }
        }

        /// <summary>
        /// A reference to the listener, which implements the storage calls, that are called by the given thread.
        /// </summary>
        public IXVEVO.PC.LT.Model.FileStorageManagemet.IFileStorageReturnCalls FileStorageListener
        {
            get { return _fileStorageListener; }
            set { _fileStorageListener = value; }
        }

        public RunSubStatus SubStatus
        {
            get
            {
                return _runSubStatus;
            }
            set
            {
                if (_runSubStatus != value)
                {
                    _runSubStatus = value;
                    OnRunDataUpdate();
                }
            }
        }

        public int FileStorageWorkerProcessId
        {
            get
            {
                return _fileStorageWorkerProcessID;
            }
            set
            {
                // Raises the change event on every assignment, even when the value is unchanged.
                _fileStorageWorkerProcessID = value;
                OnRunDataUpdate();
            }
        }

        public double[][] RuningVusersData
        {
            get
            {
                return _runingVusersData;
            }
            set
            {
                if (_runingVusersData != value)
                {
                    _runingVusersData = value;
                    OnRunDataUpdate();
                }
            }
        }

        /// <summary>
        /// Write-only. Events start disabled (false), so nothing fires until a caller sets this to
        /// true.
        /// </summary>
        public bool EnableEvents
        {
            set
            {
                _enableEvents = value;
            }
        }

        public OperationStep CurrentStep
        {
            get
            {
                return _currentStep;
            }
            set
            {
                if (_currentStep != value)
                {
                    _currentStep = value;
                    OnRunDataUpdate();
                }
            }
        }

        public bool UsingVuds
        {
            get
            {
                return _usingVuds;
            }
            set
            {
                if (_usingVuds != value)
                {
                    _usingVuds = value;
                    OnRunDataUpdate();
                }
            }
        }

        public bool IsRunEndingSoon
        {
            get
            {
                return _isRunEndingSoon;
            }
            set
            {
                if (_isRunEndingSoon != value)
                {
                    _isRunEndingSoon = value;
                    OnRunDataUpdate();
                }
            }
        }

        public bool IsRunCanceled
        {
            get
            {
                return _isRunCanceled;
            }
            set
            {
                if (_isRunCanceled != value)
                {
                    _isRunCanceled = value;
                    OnRunDataUpdate();
                }
            }
        }

        public int StatisticsFailuresCounter
        {
            get
            {
                return _statisticsFailuresCounter;
            }
            set
            {
                _statisticsFailuresCounter = value;
                // Raises the change event on every set, even when the value is unchanged.
                OnRunDataUpdate();
            }
        }

        /// <summary>
        /// Sets only when execution is starting to run the script
        /// </summary>
		public DateTime ScenarioStartTime
        {
            get
            {
                return _scenarioStartTime;
            }
            set
            {
                _scenarioStartTime = value;
            }
        }

        
        
        #endregion


        #region internal helper functions

        private void OnRunDataUpdate()
        {
            // The field is read twice; a handler removed by another thread between the null check
            // and Invoke could leave it null at the call.
            if (runDataChangedEvent != null && _enableEvents)
            {
                runDataChangedEvent.Invoke(this, new RunDataChangedEventArgs(_pcRunId));
            }
        }
   
        #endregion

        #region fields moved from monitor data

        #region identification
        protected int _pcRunId = -1;
        protected int _labRunId = -1;

        /// <summary>
        /// Current running listener, if any is currently processing this item. Used only if the run is scheduled to run immediately.
        /// </summary>
        [NonSerialized]
        protected object _listener = null;

        /// <summary>
        /// Current running scriptdownloader, if any is currently processing this item. Used only if the run is scheduled to run immediately.
        /// </summary>
        [NonSerialized]
        protected object _scriptDownloader = null;

        /// <summary>
        /// Current running run deploy activity, if any is currently processing this item. Used only if the run is scheduled to run immediately.
        /// </summary>
        [NonSerialized]
        protected object _runDeployActivity = null;

        /// <summary>
        /// A reference to the listener, which implements the storage calls, that are called by the given thread.
        /// </summary>
        [NonSerialized]
        protected IXVEVO.PC.LT.Model.FileStorageManagemet.IFileStorageReturnCalls _fileStorageListener;

        #endregion

        #region mechanics
        protected PostRunAction _postRunActions = PostRunAction.DoNothing;
        protected RunStatus _runStatus = RunStatus.Unknown;
        protected RunSubStatus _runSubStatus = RunSubStatus.NA;

        /// <summary>
        /// [NonSerialized], so after deserialization this is null until it is reassigned.
        /// </summary>
        [NonSerialized]
        protected RunStatisticsClassArgs _lastReportedRunStatistics;        

        [NonSerialized]
        protected StopMode _runStopState = StopMode.NotInitialized;        

        [NonSerialized]
        protected bool _isCurrentlyUnderOrphanRunCheck = false;

        /// <summary>
        /// Holds key-value pairs of arbitrary properties.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, object> _properties = new Dictionary<string,object>();
        /// <summary>
        /// Timestamp of last access, used to determine configurations that time-out
        /// and need to be deleted.
        /// </summary>
        protected DateTime _lastAccessed = DateTime.Now;

        /// <summary>
        /// Stores windows process id of analyze worker that currently analyzes this run (or null if not analyzing)
        /// </summary>
        protected int _workerProcessID = -1;

        /// <summary>
        /// Used for MyDashboard only. Report ID is sent to PC callback for a run and so cached
        /// </summary>
        protected int _reportID = -1;

        /// <summary>
        /// Task id of data processor task schedulled over this run. Used for My Dashboard only
        /// </summary>
        protected int _dpTaskID = -1;

        /// <summary>
        /// Stores windows process id of file storage worker that currently downloads, uploads or deletes result files for this run.
        /// </summary>
        private int _fileStorageWorkerProcessID = -1;

        /// <summary>
        /// Array that represents running Vusers data as a series of curve points
        /// Every curve contains from (0, 1) to 10 curve points
        /// Members of array of array:
        /// _runingVusersData[i][0] - sample ID
        /// _runingVusersData[i][1] - running Vusers number as it appears in analysis at specific sample ID
        /// </summary>
        private double[][] _runingVusersData;

        /// <summary>
        /// Flag, which specifies if events for run data update will be enabled or not
        /// </summary>
        private bool _enableEvents;


        /// <summary>
        /// Flag that controls the port forwading mechanism 
        /// </summary>
        private bool _usingVuds;

        /// <summary>
        /// LoadTest to be ran
        /// </summary>
        private LoadTest _loadTest;

        /// <summary>
        /// Step number of a scheduling run execution for which step "worker operation" will be intialized
        /// </summary>
        private OperationStep _currentStep;

        /// <summary>
        /// Flag that indicates whether run has ended or is in process of ending in relation with schedule definition configuration
        /// </summary>
        private bool _isRunEndingSoon = false;

        /// <summary>
        /// Flag that indicates whether run was cancelled by user
        /// </summary>
        private bool _isRunCanceled = false;

        /// <summary>
        /// Indicates the flow that the run is in (used for logging purpose)
        /// </summary>
        private string _flowID = null;

        /// <summary>
        /// Count how many failures (timeouts or errors in the return message) there are to consider that we lost connection with perfd.
        /// </summary>
        private int _statisticsFailuresCounter = 0;

        /// <summary>
        /// Date-time set before running the scenario (before calling start command)
        /// </summary>
		private DateTime _scenarioStartTime;
        #endregion
        #endregion

        #region properties

        /// <summary>
        /// Counts failure for retreiving statistics
        /// </summary>
        public void IncrementStatisticsFailuresCounter()
        {
            // The increment is atomic, but the setter and the reset path write the field directly.
            System.Threading.Interlocked.Increment(ref _statisticsFailuresCounter);
            OnRunDataUpdate();
        }

        /// <summary>
        /// Reset statistics failure counter
        /// </summary>
        public void ResetStatisticsFailuresCounter()
        {
            // Checking first skips the event when the counter is already zero.
            if (_statisticsFailuresCounter != 0)
            {
                System.Threading.Interlocked.Exchange(ref _statisticsFailuresCounter, 0);
                OnRunDataUpdate();
            }
        }

        /// <summary>
        /// Gets or sets custom property.
        /// </summary>
        /// <param name="name">name of preperty</param>
        /// <returns>value of property</returns>
        public object this[string name]
        {
            get
            {
                if (_properties != null && _properties.ContainsKey(name))
                {
                    return _properties[name];
                }
                return null;
            }

            set
            {
                // Assigning null removes the entry, and reading a missing name returns null, so a
                // stored null and an absent key cannot be told apart.
                if (_properties == null)
                    _properties = new Dictionary<string, object>();
                if (_properties.ContainsKey(name))
                {
                    _properties.Remove(name);
                }

                if (value != null)
                    _properties.Add(name, value);
            }
        }

        /// <summary>
        /// Indicates the flow link
        /// </summary>
        public string FlowID
        {
            get { return _flowID; }
            set { _flowID = value; }
        }


        #endregion
        #region miscellaneous functions
        public override string ToString()
        {
            return string.Format("QCRunID={0};PcsUrl={1};PCRunId={2};LabRunId={3};PostRunAction={4};RunStatus={5};RunSubStatus={6};HasVuData={7};isRunEndingSoon={8};usingVuds={9};workerProcessID={10}",
                _qcRunId, _pcsUrl,
                _pcRunId, _labRunId, _postRunActions, _runStatus, _runSubStatus, _runingVusersData != null, _isRunEndingSoon, _usingVuds,_workerProcessID);
        }
        #endregion
    }

    /// <summary>
    /// EventArgs for RunStatus... events
    /// </summary>
    public class RunDataChangedEventArgs : EventArgs
    {
        public int PCRunID;
        public RunDataChangedEventArgs(int pcRunID)
        {
            PCRunID = pcRunID;
        }
    }

    /// <summary>
    /// Holds a key constant for the string indexer of RunConfiguration.
    /// </summary>
    public class RunProps
    {
        public const string UPLOAD_ERROR_DB_ACTIVITY = "UploadErrorsDBActivity";
    }
}
