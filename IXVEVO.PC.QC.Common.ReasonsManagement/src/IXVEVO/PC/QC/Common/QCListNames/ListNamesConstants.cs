/*
 * Named string constants, grouped by prefix: check result categories and statuses; host
 * priorities, sources, states and statuses; load test validity; post-run actions; run states;
 * server states; SSL switches; timeslot alert recipients; topology actions and auto modes; and
 * working modes. Each value is the same text as its constant's name, so code can compare against
 * the constant instead of repeating a literal. Because these are const, other assemblies that use
 * them keep the old text until they are rebuilt. The static class holds no state, and declaration
 * order means nothing because const strings have no ordinal.
 */
namespace IXVEVO.PC.QC.Common.QCListNames
{
    public static class ListNamesConstants
    {
        /// <summary>
        /// The four CHECK_RESULTS_CATEGORY values and the four CHECK_RESULTS_STATUS values below
        /// are separate sets; a category string never equals a status string.
        /// </summary>
        public const string CHECK_RESULTS_CATEGORY_CONFIGURATION = "CHECK_RESULTS_CATEGORY_CONFIGURATION";
        public const string CHECK_RESULTS_CATEGORY_CONNECTIVITY = "CHECK_RESULTS_CATEGORY_CONNECTIVITY";
        public const string CHECK_RESULTS_CATEGORY_INSTALLATION = "CHECK_RESULTS_CATEGORY_INSTALLATION";
        public const string CHECK_RESULTS_CATEGORY_PERFORMANCE = "CHECK_RESULTS_CATEGORY_PERFORMANCE";
        public const string CHECK_RESULTS_STATUS_DISABLED = "CHECK_RESULTS_STATUS_DISABLED";
        public const string CHECK_RESULTS_STATUS_ERROR = "CHECK_RESULTS_STATUS_ERROR";
        public const string CHECK_RESULTS_STATUS_FAILED = "CHECK_RESULTS_STATUS_FAILED";
        public const string CHECK_RESULTS_STATUS_PASSED = "CHECK_RESULTS_STATUS_PASSED";
        /// <summary>
        /// Only two host priority values exist, highest and lowest; no constant covers any level
        /// between them.
        /// </summary>
        public const string HOST_PRIORITY_HIGHEST = "HOST_PRIORITY_HIGHEST";
        public const string HOST_PRIORITY_LOWEST = "HOST_PRIORITY_LOWEST";
        /// <summary>
        /// Host source is one of two values, cloud or local.
        /// </summary>
        public const string HOST_SOURCE_CLOUD = "HOST_SOURCE_CLOUD";
        public const string HOST_SOURCE_LOCAL = "HOST_SOURCE_LOCAL";
        /// <summary>
        /// HOST_STATE has 21 values, five of which begin with HOST_STATE_PROVISION_FAILED. A prefix
        /// test on that text matches all five, not only the plain failure, while
        /// HOST_STATE_PROVISIONING does not match it.
        /// </summary>
        public const string HOST_STATE_COLLATING_RESULTS = "HOST_STATE_COLLATING_RESULTS";
        public const string HOST_STATE_CREATING_ANALYSIS_DATA = "HOST_STATE_CREATING_ANALYSIS_DATA";
        public const string HOST_STATE_DATA_PROCESSING = "HOST_STATE_DATA_PROCESSING";
        public const string HOST_STATE_IDLE = "HOST_STATE_IDLE";
        public const string HOST_STATE_INITIALIZING = "HOST_STATE_INITIALIZING";
        public const string HOST_STATE_INSTALLING = "HOST_STATE_INSTALLING";
        public const string HOST_STATE_NOT_EXISTING = "HOST_STATE_NOT_EXISTING";
        public const string HOST_STATE_PENDING_ALM_CHECKS = "HOST_STATE_PENDING_ALM_CHECKS";
        public const string HOST_STATE_PENDING_CLOUD_PROVIDER_CHECKS = "HOST_STATE_PENDING_CLOUD_PROVIDER_CHECKS";
        public const string HOST_STATE_PENDING_TERMINATION_REQUEST = "HOST_STATE_PENDING_TERMINATION_REQUEST";
        public const string HOST_STATE_PROVISION_FAILED = "HOST_STATE_PROVISION_FAILED";
        public const string HOST_STATE_PROVISION_FAILED_ON_ALM_CHECKS = "HOST_STATE_PROVISION_FAILED_ON_ALM_CHECKS";
        public const string HOST_STATE_PROVISION_FAILED_ON_ATTACHING_IP = "HOST_STATE_PROVISION_FAILED_ON_ATTACHING_IP";
        public const string HOST_STATE_PROVISION_FAILED_ON_CLOUD_PROVIDER_CHECKS = "HOST_STATE_PROVISION_FAILED_ON_CLOUD_PROVIDER_CHECKS";
        public const string HOST_STATE_PROVISION_FAILED_ON_TIMEOUT = "HOST_STATE_PROVISION_FAILED_ON_TIMEOUT";
        public const string HOST_STATE_PROVISIONING = "HOST_STATE_PROVISIONING";
        public const string HOST_STATE_REBOOTING = "HOST_STATE_REBOOTING";
        public const string HOST_STATE_RUNNING = "HOST_STATE_RUNNING";
        public const string HOST_STATE_STOPPING = "HOST_STATE_STOPPING";
        public const string HOST_STATE_TERMINATING = "HOST_STATE_TERMINATING";
        public const string HOST_STATE_TERMINATION_FAILED = "HOST_STATE_TERMINATION_FAILED";
        /// <summary>
        /// HOST_STATUS and SERVER_STATE both name operational, non-operational and unavailable, but
        /// their texts differ by prefix, so a host status compared with a server state constant
        /// never matches.
        /// </summary>
        public const string HOST_STATUS_NON_OPERATIONAL = "HOST_STATUS_NON_OPERATIONAL";
        public const string HOST_STATUS_OPERATIONAL = "HOST_STATUS_OPERATIONAL";
        public const string HOST_STATUS_UNAVAILABLE = "HOST_STATUS_UNAVAILABLE";
        /// <summary>
        /// Three load test validity values: deleted, invalid and valid.
        /// </summary>
        public const string LOAD_TEST_VALIDITY_DELETED = "LOAD_TEST_VALIDITY_DELETED";
        public const string LOAD_TEST_VALIDITY_INVALID = "LOAD_TEST_VALIDITY_INVALID";
        public const string LOAD_TEST_VALIDITY_VALID = "LOAD_TEST_VALIDITY_VALID";
        /// <summary>
        /// POST_RUN_ACTION_COLLATE is also a prefix of POST_RUN_ACTION_COLLATE_AND_ANALYZE, so only
        /// exact comparisons tell those two apart.
        /// </summary>
        public const string POST_RUN_ACTION_COLLATE = "POST_RUN_ACTION_COLLATE";
        public const string POST_RUN_ACTION_COLLATE_AND_ANALYZE = "POST_RUN_ACTION_COLLATE_AND_ANALYZE";
        public const string POST_RUN_ACTION_DO_NOT_COLLATE_RESULTS = "POST_RUN_ACTION_DO_NOT_COLLATE_RESULTS";
        /// <summary>
        /// RN_STATE has 13 run states. Related stages such as RN_STATE_COLLATING_RESULTS and
        /// RN_STATE_BEFORE_COLLATING_RESULTS are distinct values and never compare equal.
        /// </summary>
        public const string RN_STATE_BEFORE_COLLATING_RESULTS = "RN_STATE_BEFORE_COLLATING_RESULTS";
        public const string RN_STATE_BEFORE_CREATING_ANALYSIS_DATA = "RN_STATE_BEFORE_CREATING_ANALYSIS_DATA";
        public const string RN_STATE_CANCELED = "RN_STATE_CANCELED";
        public const string RN_STATE_COLLATING_RESULTS = "RN_STATE_COLLATING_RESULTS";
        public const string RN_STATE_CREATING_ANALYSIS_DATA = "RN_STATE_CREATING_ANALYSIS_DATA";
        public const string RN_STATE_FAILED_COLLATING_RESULTS = "RN_STATE_FAILED_COLLATING_RESULTS";
        public const string RN_STATE_FAILED_CREATING_ANALYSIS_DATA = "RN_STATE_FAILED_CREATING_ANALYSIS_DATA";
        public const string RN_STATE_FINISHED = "RN_STATE_FINISHED";
        public const string RN_STATE_INITIALIZING = "RN_STATE_INITIALIZING";
        public const string RN_STATE_PENDING_CREATING_ANALYSIS_DATA = "RN_STATE_PENDING_CREATING_ANALYSIS_DATA";
        public const string RN_STATE_RUN_FAILURE = "RN_STATE_RUN_FAILURE";
        public const string RN_STATE_RUNNING = "RN_STATE_RUNNING";
        public const string RN_STATE_STOPPING = "RN_STATE_STOPPING";
        public const string SERVER_STATE_NON_OPERATIONAL = "SERVER_STATE_NON_OPERATIONAL";
        public const string SERVER_STATE_OPERATIONAL = "SERVER_STATE_OPERATIONAL";
        public const string SERVER_STATE_UNAVAILABLE = "SERVER_STATE_UNAVAILABLE";
        /// <summary>
        /// SSL has exactly two values, enable and disable.
        /// </summary>
        public const string SSL_DISABLE = "SSL_DISABLE";
        public const string SSL_ENABLE = "SSL_ENABLE";
        /// <summary>
        /// Timeslot alert recipients are admin, creator and modifier, as three separate values.
        /// </summary>
        public const string TIMESLOT_ALERT_RECIPIENTS_ADMIN = "TIMESLOT_ALERT_RECIPIENTS_ADMIN";
        public const string TIMESLOT_ALERT_RECIPIENTS_CREATOR = "TIMESLOT_ALERT_RECIPIENTS_CREATOR";
        public const string TIMESLOT_ALERT_RECIPIENTS_MODIFIER = "TIMESLOT_ALERT_RECIPIENTS_MODIFIER";
        /// <summary>
        /// Five topology actions; deploy, undeploy and redeploy are distinct strings, and so are
        /// provision and deprovision.
        /// </summary>
        public const string TOPOLOGY_ACTION_DEPLOY = "TOPOLOGY_ACTION_DEPLOY";
        public const string TOPOLOGY_ACTION_DEPROVISION = "TOPOLOGY_ACTION_DEPROVISION";
        public const string TOPOLOGY_ACTION_PROVISION = "TOPOLOGY_ACTION_PROVISION";
        public const string TOPOLOGY_ACTION_REDEPLOY = "TOPOLOGY_ACTION_REDEPLOY";
        public const string TOPOLOGY_ACTION_UNDEPLOY = "TOPOLOGY_ACTION_UNDEPLOY";
        /// <summary>
        /// Two topology auto values, always and automatically.
        /// </summary>
        public const string TOPOLOGY_AUTO_ALWAYS_ALWAYS = "TOPOLOGY_AUTO_ALWAYS_ALWAYS";
        public const string TOPOLOGY_AUTO_ALWAYS_AUTOMATICALLY = "TOPOLOGY_AUTO_ALWAYS_AUTOMATICALLY";
        /// <summary>
        /// Two working modes: all, or runtime.
        /// </summary>
        public const string WORKING_MODE_ALL = "WORKING_MODE_ALL";
        public const string WORKING_MODE_RUNTIME = "WORKING_MODE_RUNTIME";
    }
}
