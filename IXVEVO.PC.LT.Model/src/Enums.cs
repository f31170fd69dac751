/*
 * Holds the shared enums for the run lifecycle, start-up steps, operations, stop modes and
 * post-run choices, plus the delegate for run-data change events. RunStatus, PostRunActionEnforce
 * and PostRunTimeSlotActions pin explicit numbers; StopMode starts at -1; the rest number from
 * zero in declaration order, so reordering them changes stored and serialized values.
 */
using System;
using System.ComponentModel;

namespace IXVEVO.PC.LT.Model
{
    #region Enums

    /// <summary>
    /// Values are explicit so they survive reordering; RunStateHelper treats every status except
    /// Unknown, ResourcesValidation, Initializing, Running and Stopping as finished.
    /// </summary>
    [Serializable]
    public enum RunStatus
    {
        Unknown = 0,
        ResourcesValidation = 1,
        Initializing = 2,
        Running = 3,
        Stopping = 4,
        ResourcesValidationError = 5,
        RunFailure = 6,
        Finished = 7,
        BeforeCollatingResults = 8,
        CollatingResults = 9,
        FailedCollatingResults = 10,
        BeforeCreatingAnalysisData = 11,
        CreatingAnalysisData = 12,
        FailedCreatingAnalysisData = 13,
        PendingCreatingAnalysisData = 14,
        Canceled = 15,
        DeletingResults = 16,
        FailedDeletingResults = 17,
        ResultsDeleted = 18,
        Aborted = 19
    }

    // Sub status is statuses that might change but are not state transitions, these are marked on the long run status bar
    public enum RunSubStatus
    {
        NA,
        CollatingResults,
        AnalyzingResults,
        DownloadingResults,
        UploadingResults,
        InitializingController,
        ControllerIsInitialized,
        ControllerClosed
    }

    /// <summary>
    /// StepProperties pairs one of these with a RunStartSubAction and a RunStartActionStatus to
    /// describe one start-up step.
    /// </summary>
    public enum RunStartAction
    {
        InitRun,
        AllocateController,
        AllocateLGs,
        RetrieveLTInfo,
        InitController,
        StartRun,
        StartLoadTest
    }

    public enum RunStartSubAction
    {
        GetReservationData,
        RegisterRun,
        ConnectToControllerMachine,
        CheckDiskSpace,
        CheckControllerCanRun,
        LaunchController,
        ConnectToLGs,
        DownloadScripts,
        StartControllerServices,
        MapVirtualHosts,
        LoadLTOMToController,
        ConfigMonitors,
        StartRun,
        ValidateScripts,
        StartLoadTest,
        ReplacingController
    }

    /// <summary>
    /// Progress of one start-up step; StepProperties sets new steps to NotStarted, which is also
    /// the value 0 an unset field holds.
    /// </summary>
    public enum RunStartActionStatus
    {
        NotStarted,
        InProgress,
        Finished,
        Failed,
        Retry,
        Canceled
    }

    [Serializable]
    public enum ServerOperation
    {
        ProlongSuccess,
        ProlongFailed
    }

    [Serializable]
    public enum Operation
    {
        NA,
        Analyzing,
        Collating,
        Initializing,
        PublishTrends,
        PublishSLA,
        UploadingFiles,
        Exceuting,
        Stopping,
        DeletingResults,
        PublishPALReportFromRun
    }

    [Serializable]
    public enum SubOperation
    {
        UnknownOperation,
        UploadErrorsDB,
        UploadVusersLog,
        UploadRawResults,
        UploadResults
    }

    [Serializable]
    public enum OperationStatus
    {
        Pending,
        AssignInProgress,
        Assigned,
        Executing,
        Finished,
        Failed,
        Cancelled,
        PendingTimeout,
        OperationTimeOut
    }

    [Serializable]
    public enum OperationStep
    {
        Idle,
        Analyzing,
        Downloading,
        Uploading,
        Compressing,
        DeCompressing,
        Collating,
        Terminating,
        Calculating,
        CreateHTMLReport,
        KeepAlive
    }

    /// <summary>
    /// NotInitialized is -1, so Stop is 0 and is what an unset StopMode field holds, not
    /// NotInitialized.
    /// </summary>
    [Serializable]
    public enum StopMode
    {
        NotInitialized = -1,
        Stop,
        StopNow,
        HardStop,
    }

    /// <summary>
    /// PostRunActionConverter maps list strings to these, falling back to DoNothing for anything
    /// unmatched.
    /// </summary>
    public enum PostRunAction
    {
        DoNothing,
        CollateOnly,
        CollateAnalyze
    }

    /// <summary>
    /// Each value carries display text in a Description attribute, and the numbers 0 to 3 are
    /// fixed.
    /// </summary>
    public enum PostRunActionEnforce
    {
        [Description("No Enforcrment")]
        NoEnforcement = 0,
        [Description("Do not collate")]
        DoNotCollate = 1,
        [Description("Collate results")]
        CollateResults = 2,
        [Description("Collate and analyse results")]
        CollateAndAnalyseResults = 3,
    }

    /// <summary>
    /// If the user has selected the SLA Automatic Vuser Load Enforcement option "If Exist", 
    /// the action that will be forcefully performed at the end of the last occurrence of the time slot.
    /// </summary>
    public enum PostRunTimeSlotActions
    {
        /// <summary>
        /// Numbers do not follow declaration order: Split is 0, so an unset field of this type
        /// reads as Split rather than NotSet.
        /// </summary>
        NotSet = -1,
        Release = 1,
        Split = 0,
    }
    #endregion
    #region Event handlers

    /// <summary>
    /// This is the event handler object for events raised when run data is updated.
    /// </summary>
    public delegate void RunDataChangedEventHandler(object sender, RunDataChangedEventArgs e);
    #endregion
}
