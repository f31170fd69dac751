/*
 * Carries the state of one data-processing task: QC run and project identifiers, the operation to
 * run, timing, host, progress status and SLA progress. The two shorter constructors chain into the
 * eighteen-parameter one, and each fills the values it omits with fixed ones. DpOperation,
 * QCRunID, DurationInMinutes, TrendingRunID, StartTime, TrendStartTime, TrendEndTime and
 * InsertTime have only getters, so they keep the values given at construction. The status,
 * progress, host, id and retry fields have setters and can be updated later. No member checks or
 * cross-validates any value.
 */
using System;

namespace IXVEVO.PC.LT.Model.DataProcessor
{
    /// <summary>
    /// In this class wrap all necessary properties for each DP task.
    /// </summary>
    public class DPTaskProperties
    {

        #region Import properties from PCRuns Entity.

        private Operation _dpOperation;
        private int _taskId;
        private int _qcAsyncTaskId;
        private int _qcTimeSlotId;
        private int _qcRunId;
        private int _durationInMinutes;
        private int _trendingRunId;
        private string _hostMachineName;
        private string _qcDomain;
        private string _qcProject;
        private string _qcUserName;
        private DateTime _startTime;
        private DateTime _insertTime;
        private DateTime _lastStatusChangeTime;
        private OperationStatus _progerssStatus;
        private OperationStep _progressSubStatus;
        private int _trendStartTime;
        private int _trendEndTime;
        private int _slaTotalProgress;
        private int _slaStepProgress;
        private string _slaPublishState;//to be used in recovery process. The state that is been reported when system shut down.
        private int _pcRunID;
        private int _retryCounterStartTask;

        #endregion

        /// <summary>
        /// Chains to the full constructor with taskId, qcAsyncTaskId and qcTimeSlotId set to -1, an
        /// empty host name, a start time of DateTime.MinValue, status Pending and sub-status Idle.
        /// The trend range and trending run id come from the caller, so this is the only short form
        /// that can carry them.
        /// </summary>
        public DPTaskProperties(
            string qcProject,
            string qcDomain,
            int qcRunId,
            Operation operation,
            int durationInMinutes,
            int trendStartTime,
            int trendEndTime,
            int trendingRunId,
            int pcRunId,
            string qcUserName,
            DateTime insertTime)
            : this(-1, -1, qcProject, qcDomain, -1, qcRunId, operation, String.Empty, durationInMinutes, DateTime.MinValue, OperationStatus.Pending, OperationStep.Idle, trendStartTime, trendEndTime, trendingRunId, pcRunId, qcUserName, insertTime)
        { }

        /// <summary>
        /// Takes every id and status from the caller but has no trend parameters, so
        /// trendStartTime, trendEndTime and trendingRunId are each passed on as -1.
        /// </summary>
        public DPTaskProperties(
            int taskId,
            int qcAsyncTaskId,
            string qcProject,
            string qcDomain,
            int qcTimeSlotId,
            int qcRunId,
            Operation operation,
            string hostMachineName,
            int durationInMinutes,
            DateTime startTime,
            OperationStatus status,
            OperationStep subStatus,
            int pcRunId,
            string qcUserName,
            DateTime insertTime)
            : this(taskId, qcAsyncTaskId, qcProject, qcDomain, qcTimeSlotId, qcRunId, operation, hostMachineName, durationInMinutes, startTime, status, subStatus, -1, -1, -1, pcRunId, qcUserName, insertTime)
        { }

        /// <summary>
        /// Copies each argument into its field with no checks, so null strings, negative ids and
        /// DateTime.MinValue are stored as given. The SLA progress, SLA publish state, retry
        /// counter and last-status-change time are not parameters and keep their type defaults
        /// until their setters are used.
        /// </summary>
        public DPTaskProperties(
            int taskId,
            int qcAsyncTaskId,
            string qcProject,
            string qcDomain,
            int qcTimeSlotId,
            int qcRunId,
            Operation operation,
            string hostMachineName,
            int durationInMinutes,
            DateTime startTime,
            OperationStatus status,
            OperationStep subStatus,
            int trendStartTime,
            int trendEndTime,
            int trendingRunId,
            int pcRunID,
            string qcUserName,
            DateTime insertTime)
        {
            _taskId = taskId;
            _qcAsyncTaskId = qcAsyncTaskId;
            _qcProject = qcProject;
            _qcDomain = qcDomain;
            _qcTimeSlotId = qcTimeSlotId;
            _qcRunId = qcRunId;
            _dpOperation = operation;
            _hostMachineName = hostMachineName;
            _durationInMinutes = durationInMinutes;
            _startTime = startTime;
            _progerssStatus = status;
            _progressSubStatus = subStatus;
            _trendStartTime = trendStartTime;
            _trendEndTime = trendEndTime;
            _trendingRunId = trendingRunId;
            _pcRunID = pcRunID;
            _qcUserName = qcUserName;
            _insertTime = insertTime;
        }

        /// <summary>
        /// Leaves every field at its type default: ints are 0 rather than the -1 the other
        /// constructors use, strings are null and times are DateTime.MinValue.
        /// </summary>
        public DPTaskProperties() { }

        #region Properties

        public Operation DpOperation
        {
            get { return _dpOperation; }
        }

        public int TaskID
        {
            get { return _taskId; }
            set { _taskId = value; }
        }

        public int QCAsyncTaskID
        {
            get { return _qcAsyncTaskId; }
            set { _qcAsyncTaskId = value; }
        }

        public int QCTimeSlotID
        {
            get { return _qcTimeSlotId; }
            set { _qcTimeSlotId = value; }
        }

        public int QCRunID
        {
            get { return _qcRunId; }
        }

        public int DurationInMinutes
        {
            get { return _durationInMinutes; }
        }

        public int TrendingRunID
        {
            get { return _trendingRunId; }
        }

        public string HostMachineName
        {
            get { return _hostMachineName; }
            set { _hostMachineName = value; }
        }

        public string QCProject
        {
            get { return _qcProject; }
            set { _qcProject = value; }
        }

        public string QcDomain
        {
            get { return _qcDomain; }
            set { _qcDomain = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
        }

        public OperationStatus ProgerssStatus
        {
            get { return _progerssStatus; }
            set { _progerssStatus = value; }
        }

        public OperationStep ProgressSubStatus
        {
            get { return _progressSubStatus; }
            set { _progressSubStatus = value; }
        }

        public int TrendStartTime
        {
            get { return _trendStartTime; }
        }

        public int TrendEndTime
        {
            get { return _trendEndTime; }
        }

        public int PCRunID
        {
            get { return _pcRunID; }
            set { _pcRunID = value; }
        }

        public string QcUserName
        {
            get { return _qcUserName; }
            set { _qcUserName = value; }
        }

        public DateTime InsertTime
        {
            get { return _insertTime; }
        }

        /// <summary>
        /// No constructor sets this, so it reads DateTime.MinValue until it is assigned.
        /// </summary>
        public DateTime LastStatusChangeTime
        {
            get { return _lastStatusChangeTime; }
            set { _lastStatusChangeTime = value; }
        }

        /// <summary>
        /// SlaTotalProgress, SlaStepProgress and SlaPublishState are written only through their
        /// setters, so a task built by any constructor reports 0, 0 and null for them until they
        /// are assigned.
        /// </summary>
        public int SlaTotalProgress
        {
            get { return _slaTotalProgress; }
            set { _slaTotalProgress = value; }
        }

        public int SlaStepProgress
        {
            get { return _slaStepProgress; }
            set { _slaStepProgress = value; }
        }

        public string SlaPublishState
        {
            get { return _slaPublishState; }
            set { _slaPublishState = value; }
        }

        public string TrendDestDomainProj
        {
            get { return _slaPublishState; }
            set { _slaPublishState = value; }
        }

        /// <summary>
        /// Starts at 0 under every constructor, and nothing in this class increments it; the count
        /// changes only when the setter is called.
        /// </summary>
        public int RetryCounterStartTask
        {
            get { return _retryCounterStartTask; }
            set { _retryCounterStartTask = value; }
        }

        #endregion Properties
    }
}
