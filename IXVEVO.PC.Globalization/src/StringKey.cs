using System;
using System.Linq;

namespace IXVEVO.PC.Globalization
{
    /// <summary>
    /// StringKey - Provides an enumeration of all keys in string table.
    /// This allows Visual Studio intellisence to list string keys when GlobalizationManager.Instance.GetString 
    /// function is called.
    /// </summary>
    public enum StringKey
    {
        /// <summary>
        /// PC
        /// </summary>
        PC,
        /// <summary>
        /// Analyze has ended with an exception {0}
        /// </summary>
        ANALYZE_PROCESS_ABNORMAL_TERMINATION,
        /// <summary>
        ///  Analyze is not responding. Try to increase the temporary directory disk space on the server machine.
        /// </summary>
        ANALYZE_NOT_RESPONSIVE,
        /// <summary>
        /// Collate has ended with an exception {0}
        /// </summary>
        COLLATE_PROCESS_ABNORMAL_TERMINATION,
        /// <summary>
        ///  Collate is not responding. Try to increase the temporary directory disk space on the server machine.
        /// </summary>
        COLLATE_NOT_RESPONSIVE,
        /// <summary>
        ///  Run {0} is not registered.
        /// </summary>
        RUN_IS_NOT_REGISTERED,
        /// <summary>
        ///  {0} Internal error: {1}
        /// </summary>
        INTERNAL_ERROR,
        /// <summary>
        ///  Failed to run the Performance Center Load Test database problem
        /// </summary>
        FAIL_TO_RUN_LOAD_TEST_DATABASE_PROBLEM,
        /// <summary>
        ///  Failed to run the Performance Center Load Test initialization process
        /// </summary>
        FAIL_TO_RUN_LOAD_TEST_INITIALIZATION_ERROR,
        /// <summary>
        ///  The run finished with results recovering error.
        /// </summary>
        RESULTS_ERROR_RECOVERING,
        /// <summary>
        ///  It seems that the run has no analysis results.
        /// </summary>
        RESULTS_ERROR_RECOVERING_NOT_FOUND_SUFFIX,
        /// <summary>
        /// Register run
        /// </summary>
        INIT_RUN_REGISTER_RUN_STEP_FINISHED,
        /// <summary>
        /// Get reservation data
        /// </summary>
        INIT_RUN_GET_RESERVATION_DATA_STEP_FINISHED,
        /// <summary>
        /// get reservation data
        /// </summary>
        INIT_RUN_GET_RESERVATION_DATA_STEP_IN_PROGRESS,
        /// <summary>
        /// get reservation data
        /// </summary>
        INIT_RUN_GET_RESERVATION_DATA_STEP_FAILED,
        /// <summary>
        /// Validate and check scripts compatibility
        /// </summary>
        INIT_RUN_VALIDATE_SCRIPTS_STEP_IN_PROGRESS,
        /// <summary>
        /// Validate and check scripts compatibility
        /// </summary>
        INIT_RUN_VALIDATE_SCRIPTS_STEP_FINISHED,
        /// <summary>
        /// Validate and check scripts compatibility
        /// </summary>
        INIT_RUN_VALIDATE_SCRIPTS_STEP_FAILED,
        /// <summary>
        /// Replacing controller
        /// </summary>
        INIT_RUN_REPLACING_CONTROLLER,
        /// <summary>
        /// VALIDATE_SCRIPT_FAILED_SCRIPT_DOES_NOT_SUPPORT_VUDS
        /// </summary>
        VALIDATE_SCRIPT_FAILED_SCRIPT_DOES_NOT_SUPPORT_VUDS,
        /// <summary>
        /// Script upload failed
        /// </summary>
        SCRIPT_UPLOAD_FAILED,
        /// <summary>
        /// Allocate generators error
        /// </summary>
        ALLOCATE_GENERATORS_STEP_ERROR,
        /// <summary>
        /// Allocate generators info
        /// </summary>
        ALLOCATE_GENERATORS_STEP_INFO,
        /// <summary>
        /// Initializing controller
        /// </summary>
        INIT_CONTROLLER_STEP_DESCRIPTION,
        /// <summary>
        /// Mapping vhost machines
        /// </summary>
        INIT_CONTROLLER_STEP_MAP_VHOST_DESCRIPTION,
        /// <summary>
        /// Loading Load generators
        /// </summary>
        INIT_CONTROLLER_STEP_LOAD_LTOM_PROGRESS,
        /// <summary>
        /// Loading Load generators
        /// </summary>
        INIT_CONTROLLER_STEP_LOAD_LTOM_DESCRIPTION,
        /// <summary>
        /// Cannot load controller
        /// </summary>
        INIT_CONTROLLER_STEP_INIT_CNTRL_ERROR,
        /// <summary>
        /// Cannot map vhost machines
        /// </summary>
        INIT_CONTROLLER_STEP_MAP_VHOST_ERROR,
        /// <summary>
        /// Cannot load Load generators
        /// </summary>
        INIT_CONTROLLER_STEP_LOAD_LTOM_ERROR,
        /// <summary>
        /// Loading Load generators: Start
        /// </summary>
        INIT_CONTROLLER_STEP_LOAD_LTOM_START_DESCRIPTION,
        /// <summary>
        /// Loading Load generators: End
        /// </summary>
        INIT_CONTROLLER_STEP_LOAD_LTOM_END_DESCRIPTION,
        /// <summary>
        /// Validating environment
        /// </summary>
        LAUNCH_CONTROLLER_STEP_ENV_VALIDATION_DESCRIPTION,
        /// <summary>
        /// Launching controller
        /// </summary>
        LAUNCH_CONTROLLER_STEP_LAUNCH_CONTROLLER_DESCRIPTION,
        /// <summary>
        /// Environment validation failed
        /// </summary>
        LAUNCH_CONTROLLER_STEP_ENV_VALIDATION_ERROR,
        /// <summary>
        /// Cannot launch controller
        /// </summary>
        LAUNCH_CONTROLLER_STEP_LAUNCH_CONTROLLER_ERROR,
        /// <summary>
        /// Downloading scripts on load generators - Step: Execution stage
        /// </summary>
        RETRIEVE_LT_INFO_STEP_DOWNLOAD_SCRIPTS_EXEC_DESCRIPTION,
        /// <summary>
        /// Downloading scripts on load generators - Step: Initialization stage
        /// </summary>
        RETRIEVE_LT_INFO_STEP_DOWNLOAD_SCRIPTS_INIT_DESCRIPTION,
        /// <summary>
        /// Cannot download scripts on load generators
        /// </summary>
        RETRIEVE_LT_INFO_STEP_DOWNLOAD_SCRIPTS_ERROR,
        /// <summary>
        /// Starting active scripts run 
        /// </summary>
        START_RUN_STEP_IN_PROGRESS,
        /// <summary>
        /// Run started successfully
        /// </summary>
        START_RUN_STEP_RUN_STARTED_SUCCESSFULLY,
        /// <summary>
        /// Starting active scripts run failed
        /// </summary>
        START_RUN_STEP_ERROR,
        /// <summary>
        /// Run resource recovery step failed due to disk space precheck error
        /// </summary>
        RESOURCE_RECOVERY_DISK_SPACE_VALIDATION_ERROR,
        /// <summary>
        /// Run resource recovery step failed due to exception from run launch
        /// </summary>
        RESOURCE_RECOVERY_LAUNCH_CONTROLLER_ERROR,
        /// <summary>
        /// Run resource recovery step failed due to OTA connectivity testing error
        /// </summary>
        RESOURCE_RECOVERY_TEST_OTA_CONNECTION_ERROR,
        /// <summary>
        /// Run resource recovery step failed due to LTOP Service connectivity error
        /// </summary>
        RESOURCE_RECOVERY_FAIL_TO_CALL_LTOP_SERVICE,
        /// <summary>
        /// Run resource recovery step failed due to Connecting To Load Generator connectivity error
        /// </summary>
        RESOURCE_RECOVERY_FAIL_TO_CONNECT_TO_LG,
        /// <summary>
        /// Run resource recovery step failed due to LTOP Service connectivity error
        /// </summary>
        RESOURCE_RECOVERY_FAIL_TO_CONNECT_TO_LG_GENERAL_ERROR,
        /// <summary>
        /// Run resource recovery step failed due to unavailability of TRaaS
        /// </summary>
        RESOURCE_RECOVERY_TEST_REST_CONNECTIVITY_ERROR,
        /// <summary>
        /// Run resource recovery step failed due to insufficient DPs allocation
        /// </summary>
        RESOURCE_RECOVERY_TEST_DP_READINESS,
        /// <summary>
        /// Hight level report for a single run
        /// </summary>
        HIGH_LEVEL_REPORT_FOR_SINGLE_RUN,
        /// <summary>
        /// Host
        /// </summary>
        Host,
        /// <summary>
        /// Test Exception
        /// </summary>
        TEST_EXCEPTION,
        /// <summary>
        /// No Error
        /// </summary>
        NO_FAILURE,
        /// <summary>
        /// No Error
        /// </summary>
        WAITING_FOR_RELEASE,
        /// <summary>
        /// Activity Depends On Failing
        /// </summary>
        ACTIVITY_DEPENDES_ON_FAILING,
        /// <summary>
        /// Activity Depends On Aborted
        /// </summary>
        ACTIVITY_DEPENDES_ON_ABORTED,
        /// <summary>
        /// Chained Activity Has Weight
        /// </summary>
        CHAINED_ACTIVITY_HAS_WEIGHT,
        /// <summary>
        /// Total Weights Do not reach to 100
        /// </summary>
        TOTAL_WEIGHTS_DO_NOT_REACH,
        /// <summary>
        /// Waiting For dependencies to end
        /// </summary>
        WAITING_FOR_TO_END,
        /// <summary>
        /// Dependent activities cant race
        /// </summary>
        DEPENDENT_ACTIVITIES_CANT_RACE,
        /// <summary>
        /// Only Leader Can Retir
        /// </summary>
        ONLY_THE_LEADER_CAN_RETIR,
        /// <summary>
        /// Activity Must run under scope status map
        /// </summary>
        ACTIVITY_MUST_RUN_UNDER_SCOPE_STATUSMAP,
        /// <summary>
        /// Actvitiy must run under scope record exec.
        /// </summary>
        ACTIVITY_MUST_RUN_UNDER_SCOPE_RECORDED_EXCEUTION,
        /// <summary>
        /// Waiting end of flow
        /// </summary>
        WAITING_END_OF_FLOW,
        /// <summary>
        /// Fail Load DBConnection Parameters
        /// </summary>
        FAIL_LOAD_DB_CON_PARAM,
        /// <summary>
        /// Connection is Closed
        /// </summary>
        CONNECTION_IS_CLOSED,
        /// <summary>
        /// Failed ExecCmd
        /// </summary>
        FAILED_EXECCMD,
        /// <summary>
        /// Failed GetDataTable
        /// </summary>
        FAILED_GETDATATABLE,
        /// <summary>
        /// Failed OpennConnection
        /// </summary>
        FAILED_OPENCONNECTION,
        /// <summary>
        /// Failed BeginTransaction
        /// </summary>
        FAILED_BEGINTRANS,
        /// <summary>
        /// Failed CommitTransaction
        /// </summary>
        FAILED_COMMITTRANS,
        /// <summary>
        /// Failed RollbackTransaction
        /// </summary>
        FAILED_ROLLBACKTRANS,
        /// <summary>
        /// Failed due to unsupported working mode
        /// </summary>
        WORKING_MODE_NOT_SUPPORTED,
        /// <summary>
        /// Timeout wating for ota wrapper operation result
        /// </summary>
        TIMEOUT_WAITING_OTA_WRAPPER,
        /// <summary>
        /// Failed to start ota warpper process
        /// </summary>
        FAILED_START_OTA_WRAPPER,
        /// <summary>
        /// Waiting for ota file operation
        /// </summary>
        WAITING_OTA_FILE_OPERATION,
        /// <summary>
        /// Failed to create test asset
        /// </summary>
        FAILED_CREATE_TEST_ASSET,
        /// <summary>
        /// Unable to create usr file
        /// </summary>
        UNABLE_CREATE_USR_FILE,
        /// <summary>
        /// Unable to create prm file
        /// </summary>
        UNABLE_CREATE_PRM_FILE,
        /// <summary>
        /// ScriptMigrator is in disconnected mode
        /// </summary>
        SCRIPT_MIGRATOR_NOT_CONNECTED,
        /// <summary>
        /// QC Does Not Support Folder Operations
        /// </summary>
        QC_NOT_SUPPORT_FOLDER_MANAGEMENT,
        /// <summary>
        /// Unable locate QC Path
        /// </summary>
        UNABLE_LOCATE_QC_PATH,
        /// <summary>
        /// Unable locate QC Folder
        /// </summary>
        UNABLE_LOCATE_QC_FOLDER,
        /// <summary>
        /// Unable create node under path
        /// </summary>
        UNABLE_ADD_NODE_UNDER_QC,
        /// <summary>
        /// Failed to Create QC Test
        /// </summary>
        FAILED_CREATE_QC_TEST,
        /// <summary>
        /// Script doesnt appear in CFG file
        /// </summary>
        CFG_FILE_SCRIPT_NOT_FOUND,
        /// <summary>
        /// File does not exist
        /// </summary>
        FILE_NOT_EXIST,
        /// <summary>
        /// Folder does not exist
        /// </summary>
        FOLDER_NOT_EXIST,
        /// <summary>
        /// Lra file does not exist
        /// </summary>
        LRP_FILE_NOT_EXIST,
        /// <summary>
        /// Cannot be null
        /// </summary>
        CANNOT_BE_NULL,
        /// <summary>
        /// File already exists
        /// </summary>
        FILE_ALREADY_EXISTS,
        /// <summary>
        /// folder already exists
        /// </summary>
        FOLDER_ALREADY_EXISTS,
        /// <summary>
        /// Source same as target
        /// </summary>
        SOURCE_SAME_AS_TARGET,
        /// <summary>
        /// Item with key in list is null
        /// </summary>
        ITEM_IN_LIST_NULL,
        /// <summary>
        /// Sthg, doesn't appply
        /// </summary>
        PREDICATE_NOT_APPLY,
        /// <summary>
        /// ZIP operation has terminated abnormally
        /// </summary>
        ZIP_OP_ABNORMALLY_TERM,
        /// <summary>
        /// Failed to start zip wrapper
        /// </summary>
        FAILED_START_ZIP_WRAPPER,
        /// <summary>
        /// MI Listner not found
        /// </summary>
        MI_LISTENER_NOT_FOUND,
        /// <summary>
        /// Failed to delete results from
        /// </summary>
        FAILED_DELETE_RESULTS_FROM,
        /// <summary>
        /// QC authentication params are missing
        /// </summary>
        QC_AUTH_PARAMS_MISSING,
        /// <summary>
        /// Failed to insert Run {0} to database
        /// </summary>
        FAILED_INSERT_RUN_TO_DATABASE,
        /// <summary>
        /// Failed initialize run
        /// </summary>
        FAILED_INITIALIZE_RUN,
        /// <summary>
        /// Failed stop LT on controller
        /// </summary>
        FAILED_STOP_LT_ON_CONTROLLER,
        /// <summary>
        /// no available hosts for controller replacement
        /// </summary>
        NOT_ENOUGH_AVAILABLE_HOSTS,
        /// <summary>
        /// Failed to replace controller
        /// </summary>
        FAILED_REPLACING_CONTROLLER,
        /// <summary>
        /// Failed to parse group details
        /// </summary>
        FAILED_PARSING_GROUP_DETAILS,
        /// <summary>
        /// Script does not support VUDS
        /// </summary>
        SCRIPT_NOT_SUPPORT_VUDS,
        /// <summary>
        /// Invalid Run Logic for script
        /// </summary>
        INVALID_RUN_LOGIC_FOR_SCRIPT,
        /// <summary>
        /// Service already registered
        /// </summary>
        SVC_REG_ALREADY_CONFIGURED,
        /// <summary>
        /// Exception was thrown, but it was expected while getting
        /// </summary>
        EXPECTED_WHILE_GETTING,
        /// <summary>
        /// no RunConf found for this run
        /// </summary>
        NO_RUNCONF_FOR_RUN,
        /// <summary>
        /// Failed to retrieve online data
        /// </summary>
        FAILED_RETRIEVE_ONLINE_DATA,
        /// <summary>
        /// run does not exist
        /// </summary>
        RUN_NOT_EXIST,
        /// <summary>
        /// run does not exist
        /// </summary>
        QC_RUN_NOT_EXIST,
        /// <summary>
        /// QC for param run doesnt exist
        /// </summary>
        QC_RUN_FOR_PARAM_NOT_EXIST,
        /// <summary>
        /// Run is not active
        /// </summary>
        RUN_NOT_ACTIVE,
        /// <summary>
        /// Test not active due controller process down see logs
        /// </summary>
        RUN_NOT_ACTIVE_CNTRL_DOWN,
        /// <summary>
        /// Cant transfer empty file name
        /// </summary>
        CANT_TRANSFER_EMPTY_FILE_NAME,
        /// <summary>
        /// file not found
        /// </summary>
        FILE_NOT_FOUND,
        /// <summary>
        /// Pinging resulted in
        /// </summary>
        PINGING_RESULTED_IN,
        /// <summary>
        /// failed to download script
        /// </summary>
        FAILED_DOWNLOAD_SCRIPT,
        /// <summary>
        /// Analysis Time Exceeded
        /// </summary>
        ANALYSIS_TIME_EXCEEDED,
        /// <summary>
        /// Failed to start analysis
        /// </summary>
        FAILED_START_ANALYSIS,
        /// <summary>
        /// Waiting for result analysis
        /// </summary>
        WAITING_RESULT_ANALYSIS,
        /// <summary>
        /// Action Time Exceeded
        /// </summary>
        ACTION_TIME_EXCEEDED,
        /// <summary>
        /// Publish Trends Time Exceeded
        /// </summary>
        PUBLISH_TRENDS_TIME_EXCEEDED,
        /// <summary>
        /// Publish SLA Time Exceeded
        /// </summary>
        PUBLISH_SLA_TIME_EXCEEDED,
        /// <summary>
        /// Publish PAL Aborted from Timestamper
        /// </summary>
        PUBLISH_PAL_ABORTED_FROM_TS,
        /// <summary>
        /// Publish PAL Aborted
        /// </summary>
        PUBLISH_PAL_ABORTED,
        /// <summary>
        /// Timeout when communicating with analysis service
        /// </summary>
        TIMEOUT_ANALYSIS_SERVICE,
        /// <summary>
        /// Failed to fix LRA file
        /// </summary>
        FAILED_FIX_LRA_FILE,
        /// <summary>
        /// not enough disk space
        /// </summary>
        NOT_ENOUGH_DISK_SPACE,
        /// <summary>
        /// failed to collate result;
        /// </summary>
        FAILED_COLLATE_RESULTS,
        /// <summary>
        /// failed to collate results from LGs
        /// </summary>
        FAILED_COLLATE_RESULTS_FROM_LGS,
        /// <summary>
        /// failed to collate results no file on controllerr
        /// </summary>
        FAILED_COLLATE_RESULTS_NO_FILE,
        /// <summary>
        /// failed to delete results
        /// </summary>
        FAILED_DELETE_RESULTS,
        /// <summary>
        /// Failed To Delete Results From LGs
        /// </summary>
        FAILED_DELETE_RESULTS_FROM_LGS,
        /// <summary>
        /// Failed to delete results from - {0}- Msg - {1}
        /// </summary>
        FAILED_DELETE_RESULTS_MSG,
        /// <summary>
        /// {0}-canceled collate results
        /// </summary>
        CANCELED_COLLATE_RESULTS,
        /// <summary>
        /// Failed to collate results - invalid ota reservation
        /// </summary>
        INVALID_COLLATE_OBJECT,
        /// <summary>
        /// failed to suspend ota operation
        /// </summary>
        FAILED_CANCEL_OTA_OPERATION,
        /// <summary>
        /// Failed to create connection to host: {0} with user: {1} and password: {2}
        /// </summary>
        FAILED_CREATE_OTA_CONNECTION,
        /// <summary>
        /// Operation resulted in time out
        /// </summary>
        OTA_OPERATION_TIME_EXCEEDED,
        /// <summary>
        /// Operation resulted in time out, no results found on disk
        /// </summary>
        OTA_OPERATION_TIME_EXCEEDED_NO_RES,
        /// <summary>
        /// Timeout while waiting for otaWrapper servic to finish
        /// </summary>
        TIMEOUT_OTAWRAPPER_SERVICE,
        /// <summary>
        /// Failed to set target ips
        /// </summary>
        FAILED_SET_TARGET_IPS,
        /// <summary>
        /// Failed to connect to data collector agents
        /// </summary>
        FAILED_CONENCT_DCA,
        /// <summary>
        /// Failed to update route table information related to load generators
        /// </summary>
        FAILED_UPDATE_ROUTING_TABLE,
        /// <summary>
        /// Failed to restore route table to its previous state
        /// </summary>
        FAILED_RESTORE_ROUTING_TABLE,
        /// <summary>
        /// InitLTOMExceed Wait Time
        /// </summary>
        INITLTOM_EXCEED_WAIT_TIME,
        /// <summary>
        /// Failed to initialize load generator management
        /// </summary>
        FAILED_INIT_LTOM,
        /// <summary>
        /// Timeout waiting to scripts download
        /// </summary>
        TIMEOUT_DOWNLOAD_SCRIPT,
        /// <summary>
        /// Failed to download scripts
        /// </summary>
        FAILED_DOWNLOADING_SCRIPTS,
        /// <summary>
        /// Timeout waiting to a response from the controller
        /// </summary>
        TIMEOUT_NO_RESPONSE_CNTRL,
        /// <summary>
        /// Not enough allocated load generators
        /// </summary>
        NOT_ENOUGH_ALLOC_LGS,
        /// <summary>
        /// is not compatible with 
        /// </summary>
        NOT_COMPATIBLE_WITH,
        /// <summary>
        /// Could not load Project extension xml File
        /// </summary>
        FAILED_LOAD_PROJECT_EXT,
        /// <summary>
        /// Could not load Lab Management project extension xml File
        /// </summary>
        FAILED_LOAD_LAB_MGMT_PROJ_EXT,
        /// <summary>
        /// Could not load PC WebServices Server xml File
        /// </summary>
        FAILED_LOAD_PC_SERVER_XML,
        /// <summary>
        /// run already registered
        /// </summary>
        RUN_ALREADY_REGISTERED,
        /// <summary>
        /// Cant launch wlRun process
        /// </summary>
        ERROR_LAUNCH_WLRUN,
        /// <summary>
        /// Failed To Kill Controller
        /// </summary>
        FAILED_KILL_CNTRL,
        /// <summary>
        /// Not Enough Space On Drive
        /// </summary>
        NOT_SPACE_ON_DRIVE,
        /// <summary>
        /// Failed to download files due timeout
        /// </summary>
        FAILED_DOWNLOAD_OTA_TIMEOUT,
        /// <summary>
        /// Failed to download\upload files due error, Msg - {0}
        /// </summary>
        FAILED_DOWNLOAD_OTA_MSG,
        /// <summary>
        /// analysis session does not exist for run
        /// </summary>
        ANALYSIS_NOT_EXIST_FOR_RUN,
        /// <summary>
        /// controller isnt started on any machine
        /// </summary>
        QCRUNID_NOT_FOUND_IN_QUEUE,
        /// <summary>
        /// Collation session does not exist
        /// </summary>
        COLLATOR_NOT_EXIST_FOR_RUN,
        /// <summary>
        /// controller isnt started on any machine
        /// </summary>
        LT_NOT_RUNNING_ON_HOST,
        /// <summary>
        /// No File mananger service registered for host
        /// </summary>
        NO_FILE_MANAGER_REGISTERED,
        /// <summary>
        /// Unable to recover analysis session to collate result
        /// </summary>
        UNABLE_RECOVER_COLLATE,
        /// <summary>
        /// Unable to recover analysis session to analyze run
        /// </summary>
        UNABLE_RECOVER_ANALYZE,
        /// <summary>
        /// cant merge with {1} - criteria mismatch
        /// </summary>
        CANT_MERGE_WITH,
        /// <summary>
        /// max retries exceeded - cant continue analyze - no results
        /// </summary>
        MAX_RETRIES_EXCEEDED,
        /// <summary>
        /// td connection is null
        /// </summary>
        NULL_TDCONNECTION,
        /// <summary>
        /// stand alone VUGenWrapper failed to execute
        /// </summary>
        FAILED_LAUNCH_MEAPPLICATION,
        /// <summary>
        /// stand alone VUGenWrapper failed to execute
        /// </summary>
        FAILED_LAUNCH_INSTALLPATCH_APPLICATION,
        /// <summary>
        /// Stand alone VUGenWrapper timeout while waiting for results
        /// </summary>
        TIMEOUT_FROM_MEAPPLICATION,
        /// <summary>
        /// InstallPatchWrapper timeout while waiting for results
        /// </summary>
        TIMEOUT_FROM_INSTALL_PATCH_APPLICATION,
        /// <summary>
        /// Failed during management monitor request
        /// </summary>
        FAILED_MONITORS_REQUEST,
        /// <summary>
        /// Time out during management monitor request
        /// </summary>
        TIMEOUT_MONITORS_REQUEST,
        /// <summary>
        /// Failed to get database request number
        /// </summary>
        FAILED_GET_REQUEST_NUMBER,
        /// <summary>
        /// Failed to publish analysis result to qc
        /// </summary>
        CANNOT_PUBLISH_RESULT,
        /// <summary>
        /// Failed to create analysis object
        /// </summary>
        CANNOT_CREATE_ANALYSIS_OBJECT,
        /// <summary>
        /// Failed to open analysis session 
        /// </summary>
        CANNOT_OPEN_ANALYSIS_SESSION,
        /// <summary>
        /// No data was found on analysis session
        /// </summary>
        NO_RUN_DATA_ON_ANALYSIS_SESSION,
        /// <summary>
        /// If mergeWith is used our current implementation support single result only
        /// </summary>
        NO_SUPPORT_FOR_MULTI_RUNS_SESSION,
        /// <summary>
        /// XML Error parsing definition file
        /// </summary>
        ERROR_IN_XML_DEF_FILE,
        /// <summary>
        /// Failed to set global filter
        /// </summary>
        CANNOT_SET_GLOBAL_FILTER,
        /// <summary>
        /// Failed to set think time current filter
        /// </summary>
        CANNOT_SET_THINK_TIME_FILTER,
        /// <summary>
        /// Failed to set allocated analysis time filter
        /// </summary>
        CANNOT_SET_TIME_FILTER,
        /// <summary>
        /// Time filter is invalid
        /// </summary>
        TIME_FILTER_INVALID,
        /// <summary>
        /// Data processor task cancellation is not allowed
        /// </summary>
        REQUEUE_TASK_NOT_ALLOWED,
        /// <summary>
        /// Data processor task is not active
        /// </summary>
        TASK_NOT_ACTIVE,
        /// <summary>
        /// Data processor start raised error 
        /// </summary>
        FAILED_START_DATA_PROCESSOR,
        /// <summary>
        /// Data Processor not Found
        /// </summary>
        DATA_PROCESSING_TASK_NOT_FOUND,
        /// <summary>
        /// Data Processor destination Not Parsed
        /// </summary>
        DESTINATION_COULDNT_PARSED,
        /// <summary>
        /// No DP task attached to reservationId
        /// </summary>
        NO_DP_TASK_ASSOCIATED_RESERVATION,
        /// <summary>
        /// No DP task attached to reservationId including analyze
        /// </summary>
        NO_DP_TASK_ASSOCIATED_RES_INCLUDE_ANALYZE,
        /// <summary>
        /// DP Task isnt active during cancelation
        /// </summary>
        TASK_NOT_ACTIVE_DURING_CANCELATION,
        /// <summary>
        /// Task isnt active because timeslot has ended
        /// </summary>
        TASK_NOT_ACTIVE_TIMESLOT_ENDED,
        /// <summary>
        /// Couldnt find DP timeslot in db schedule not set
        /// </summary>
        COULDNT_FIND_DP_TIMESLOTID_NOT_SET,
        /// <summary>
        /// dp task destination not parsed
        /// </summary>
        DATA_PROCESSING_DEST_NOT_PARSED,
        /// <summary>
        /// No result on analysis session
        /// </summary>
        RUN_START_ACTION_STATUS_NOT_STARTED,
        /// <summary>
        /// No result on analysis session
        /// </summary>
        RUN_START_ACTION_STATUS_IN_PROGRESS,
        /// <summary>
        /// Success
        /// </summary>
        RUN_START_ACTION_STATUS_FINISHED,
        /// <summary>
        /// Error
        /// </summary>
        RUN_START_ACTION_STATUS_FAILED,
        /// <summary>
        /// Error
        /// </summary>
        RUN_START_ACTION_STATUS_RETRY,
        /// <summary>
        /// Error
        /// </summary>
        RUN_START_ACTION_STATUS_CANCELED,
        /// <summary>
        /// Cannot generate pal item
        /// </summary>
        CANNOT_GENERATE_PAL_ITEM,
        /// <summary>
        /// Result file does not exist
        /// </summary>
        RESULT_FILE_DOES_NOT_EXIST,
        /// <summary>
        /// Failed to update app parameters runtime value - Retrieving Actual Value
        /// </summary>
        FAILED_RETRIEVE_APP_PARAMETERS_RUNTIME_VALUE,
        /// <summary>
        /// Runtime data provider does not exist, went to look for actual value
        /// </summary>
        FAILED_TO_FIND_APP_PARAMETERS_RUNTIME_VALUE,
        /// <summary>
        /// Failed to update app parameters runtime value in script
        /// </summary>
        FAILED_TO_SET_APP_PARAMETERS_RUNTIME_VALUE_IN_SCRIPT,
        /// <summary>
        /// Exception - Failed to update app parameters runtime value in script
        /// </summary>
        ERROR_IN_SETTING_APP_PARAMETERS_RUNTIME_VALUE_IN_SCRIPT,
        /// <summary>
        /// Unauthorized request user has no permissions to perform actions on the specified entity type
        /// </summary>
        ACTION_NOT_AUTHORIZED,
        /// <summary>
        /// Unauthorized request user has no permissions to perform actions on the specified entity type - General, no entity specified
        /// </summary>
        ACTION_NOT_AUTHORIZED_GENERAL,
        /// <summary>
        /// Unauthorized request user does not have permissions on the relevant entity, but other entity permission are missing
        /// </summary>
        MISSING_REQUIRED_ENTITY_PERMISSION_GENERAL,
        /// <summary>
        /// Unauthorized request user does not have permissions on the relevant entity
        /// </summary>
        MISSING_REQUIRED_ENTITY_PERMISSION,
        /// <summary>
        /// Failed to read tools options
        /// </summary>
        FAILED_TO_READ_TOOLS_OPTIONS,
        /// <summary>
        /// Failed to connect to cloud LG invalid configuration
        /// </summary>
        FAILED_TO_CONNECT_CLOUD_LG_INVALID_NETWORK_SETTINGS_INFO,
        /// <summary>
        /// Failed to retrieve connected LGs from MIs
        /// </summary>
        FAILED_TO_RETRIEVE_LIST_OF_CONNECTED_LGS_FROM_MIL,
        /// <summary>
        /// Failed to retrieve connected LGs from non LAB MIs
        /// </summary>
        FAILED_TO_RETRIEVE_LIST_OF_CONNECTED_LGS_FROM_NON_LAB_MIL,
        /// <summary>
        /// Failed to retrieve connected LGs from all MIListeners
        /// </summary>
        FAILED_TO_RETRIEVE_LIST_OF_CONNECTED_LGS_FROM_MILISTENERS,
        /// <summary>
        /// Failed to begin the database transaction: {0}
        /// </summary>
        CID_DAL_BEGINTRANS_FAILED,
        /// <summary>
        /// Failed to commit the database transaction: {0}
        /// </summary>
        CID_DAL_COMMITTRANS_FAILED,
        /// <summary>
        /// Failed to get the data table for the SQL statement {0}: {1}
        /// </summary>
        CID_DAL_GETDATATABLE_FAILED,
        /// <summary>
        /// The database connection is not defined.
        /// </summary>
        CID_DAL_INSERT_CONN_NOT_DEF,
        /// <summary>
        /// Failed to execute the SQL statement {0}: {1}
        /// </summary>
        CID_DAL_INSERT_FAILED,
        /// <summary>
        /// Failed to open the database connection: {0}
        /// </summary>
        CID_DAL_OPEN_CONN_FAILED,
        /// <summary>
        /// Failed to roll back the database transaction: {0}
        /// </summary>
        CID_DAL_ROLLBACKTRANS_FAILED,
        /// <summary>
        /// Failed to create the database connection.
        /// </summary>
        CID_DAL_UTIL_CREATECONNECTION_FAIL,
        /// <summary>
        /// Activity {0} cannot run because activity {1} it depends on stopped with state {2}.
        /// </summary>
        CL_DependencyAborted,
        /// <summary>
        /// Activity {0} cannot run because activity {1} it depends on failed: {2}
        /// </summary>
        CL_DependencyFailed,
        /// <summary>
        /// The activity execution timeout expired.
        /// </summary>
        CL_ExecutionTimeoutExpired,
        /// <summary>
        /// Unknown dependency error.
        /// </summary>
        CL_UnknownDependencyError,
        /// <summary>
        /// The event cannot be merged with event {0}.
        /// </summary>
        ExMsgEventCannotBeMerged,
        /// <summary>
        /// Invalid run state: expected {0}, but the run is {1}.
        /// </summary>
        ExceptionInvalidRunState,
        /// <summary>
        /// An online reporting error occurred.
        /// </summary>
        LTERR112,
        /// <summary>
        /// Activities in a race cannot depend on each other.
        /// </summary>
        LogActivitiesInRaceCantDependOnEachOther,
        /// <summary>
        /// An activity cannot retire from the race while activity {0} is the leader.
        /// </summary>
        LogActivityCanntRetireWhenOtherIsLeader,
        /// <summary>
        /// HighLevelReport
        /// </summary>
        MSG_HIGH_LEVEL_REPORT_FILE_NAME,
        /// <summary>
        /// Timed out waiting for the trapped activity {0}.
        /// </summary>
        MsgID1045,
        /// <summary>
        /// Once an activity has a progress weight, every activity in the chain must have one.
        /// </summary>
        MsgID1047,
        /// <summary>
        /// The activity progress weights must add up to 100.
        /// </summary>
        MsgID1048,
        /// <summary>
        /// Not implemented.
        /// </summary>
        NotEmplemented,
        /// <summary>
        /// The recorded status map is not implemented.
        /// </summary>
        RecordedStatusMapNotEmplemented,
        /// <summary>
        /// Timed out waiting for the root activity {0} to finish after {1}.
        /// </summary>
        TimeoutingForTheRootActivityExecutionToFinish,
        /// <summary>
        /// The configuration of run {0} is missing.
        /// </summary>
        strMissingRunConfigurationOEx,
        /// <summary>
        /// Run {0} does not exist.
        /// </summary>
        strRunDoesNotExistOEx,
        /// <summary>
        /// Run {0} is not active.
        /// </summary>
        strRunIsNotActiveOEx,
        /// <summary>
        /// Run {0} is not running (controller down: {1}).
        /// </summary>
        strRunIsNotRunningAndControllerDown,
        /// <summary>
        /// Run {0} does not exist in domain {1}, project {2}.
        /// </summary>
        strSpecifiedRunDoesNotExist,
        /// <summary>
        /// No run with {0} {1} exists in domain {2}, project {3}.
        /// </summary>
        strSpecifiedRunDoesNotExist_Alt
    }
}
