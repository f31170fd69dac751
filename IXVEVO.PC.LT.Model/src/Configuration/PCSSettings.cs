using System.Configuration;
using IXVEVO.PC.Common;
using System.IO;

namespace IXVEVO.PC.LT.Model.Configuration
{
    /// <summary>
    /// Configuration section for the central server side: LTOP connection, retry counts, patch
    /// install timeouts, ME Sync waits and publish limits. Units vary by property and are noted on
    /// each one.
    /// </summary>
    public class PCSSettings : ConfigurationSection
    {
        /// <summary>
        /// Retries for StartRun when the key is absent.
        /// </summary>
        private const int DEFAULT_MAX_RETRY = 3;                        //Default value for the amount of retries for StartRun operation
        /// <summary>
        /// Used for a key named in minutes: 2880 minutes = 48 hours.
        /// </summary>
        private const int DEFAULT_PENDING_TIMEOUT = 2880;               //Default value for Data Processor pending timeout
        private const int DEFAULT_INSTALL_PATCH_TIMEOUT = 20;           //Default value for attempting to validate completion of PTC Install
        private const int DEFAULT_INSTALL_PATCH_GENERAL_TIMEOUT = 3;    //Default value for attempting any operation on PTC Installation
        /// <summary>
        /// 3 * 60 = 180 seconds.
        /// </summary>
        private const int DEFAULT_START_INSTALL_PATCH_PROCESS_TIMEOUT = 180; //3 * 60 seconds
        private const int DEFAULT_START_LOAD_TEST_TIMEOUT = 20;         //Default value for starting a load test
        /// <summary>
        /// Key for the LTOP port number; it has no default.
        /// </summary>
        private const string LTOP_PORT_NUMBER = "ltopPortNumber";
        private const string LTOP_SECURED = "ltopIsSecured";
        private const string START_RUN_RETRY_NUMBER = "StartRunMaxRetry";

        private const string DATA_PROCESSOR_PENDING_TIMEOUT_MINUTES = "DataProcessorPendingTimeoutMinutes";
        private const string INSTALL_PATCH_TIMEOUT = "InstallPatchTimeout";
        private const string INSTALL_PATCH_GENERAL_TIMEOUT = "InstallPatchGeneralTimeout";
        private const string LTOP_CHECK_MAX_RETRIES = "LTOPCheckMaxRetries";
        private const string LTOP_CHECK_SLEEP_TIME = "LTOPCheckSleepTime";
        // Key to the value of the wait in seconds between ME Sync service requests
        private const string MESYNC_REQUEST_WAIT_SECONDS = "MESyncRequestWaitSeconds";
        // Key to the value of the wait in seconds between ME Application launch retries
        private const string MEAPPLICATION_LAUNCH_WAIT_SECONDS = "MEApplicationLaunchWaitSeconds";
        //Validating completion of PTC Install
        private const string START_INSTALL_PATCH_PROCESS_TIMEOUT = "StartInstallPatchProcessTimout";
        //Number of minutes before we wait LoadTest to be initialized
        private const string START_LOAD_TEST_TIMEOUT = "StartLoadTestTimeout"; 
        //Path of IIS Root Website to support multiple instnaces
        private const string IIS_ROOT = "IISRootWebSite";

        /// <summary>
        /// Number of LTOP connection check attempts; the sleep between them is set separately.
        /// </summary>
        private const int LTOP_CHECK_MAX_RETRIES_DEFAULT_VAL = 3;
        /// <summary>
        /// Given in milliseconds, unlike the second-based waits around it: 3 * 15 * 1000 = 45000
        /// ms.
        /// </summary>
        private const int LTOP_CHECK_SLEEP_TIME_DEFAULT_VAL = 3 * 15 * 1000; // 45 seconds
        private const int MESYNC_REQUEST_WAIT_SECONDS_DEFAULT_VAL = 180; //3 minutes.
        private const int MEAPPLICATION_LAUNCH_WAIT_SECONDS_DEFAULT_VAL = 180; //3 minutes.

        /// <summary>
        /// Max time publish should take - 1 hour (median number from benchmark is 300 sec.) 
        /// </summary>
        private const string MAX_EXPECTED_TIME_FOR_PAL_PUBLISH = "MaxExpectedTimeForPALPublish";
        /// <summary>
        /// Seconds; 3600 is 1 hour.
        /// </summary>
        private const int DEFAULT_EXPECTED_TIME_FOR_PAL_PUBLISH = 3600; //sec

        /// <summary>
        /// Max Auto Trend retires
        /// </summary>
        private const string MAX_AUTO_TREND_RETRIES = "MaxAutoTrendRetries";
        /// <summary>
        /// Default number of Auto Trend retries.
        /// </summary>
        private const int MAX_AUTO_TREND_RETRIES_DEFAULT_VAL = 3; 

        /// <summary>
        /// Gets or Sets IIS Root WebSite Path
        /// </summary>
        [ConfigurationProperty(IIS_ROOT)]
        public string IISRootWebSite 
        { 
            get 
            {
                // No default is declared, so this can be null when the key is missing.
                return (string)this[IIS_ROOT];
            }
            set 
            {
                this[IIS_ROOT] = value;
            }        
        }

        /// <summary>
        /// Gets or Sets Port Number
        /// </summary>
        [ConfigurationProperty(LTOP_PORT_NUMBER)]
        public int LTOPPortNumber 
        {
            // No DefaultValue is declared, so the configuration system supplies the int default of
            // 0 when the key is missing.
            get { return (int)this[LTOP_PORT_NUMBER];}
            set { this[LTOP_PORT_NUMBER] = value;}
        }

        /// <summary>
        /// Gets or Sets Secured
        /// </summary>
        [ConfigurationProperty(LTOP_SECURED, DefaultValue = false)]
        public bool LTOPIsSecured 
        {
            // Defaults to false when the key is missing.
            get { return (bool)this[LTOP_SECURED];}
            set { this[LTOP_SECURED] = value;}
        }

        /// <summary>
        /// Gets or Sets StartRun Retry Number
        /// </summary>
        [ConfigurationProperty(START_RUN_RETRY_NUMBER,DefaultValue = DEFAULT_MAX_RETRY)]
        public int StartRunMaxRetry
        {
            // Defaults to 3.
            get { return (int)this[START_RUN_RETRY_NUMBER];}
            set { this[START_RUN_RETRY_NUMBER] = value;}
        }

        /// <summary>
        /// Gets or Sets DataProcessorPendingTimeout
        /// </summary>
        [ConfigurationProperty(DATA_PROCESSOR_PENDING_TIMEOUT_MINUTES, DefaultValue = DEFAULT_PENDING_TIMEOUT)]
        public int DPPendingTimeout
        {
            // Minutes, going by the key name; defaults to 2880, which is 48 hours.
            get { return (int)this[DATA_PROCESSOR_PENDING_TIMEOUT_MINUTES];}
            set { this[DATA_PROCESSOR_PENDING_TIMEOUT_MINUTES] = value;}
        }

        //*
        //* LTOP connection check retries configuration values
        //*

        /// <summary>
        /// Gets or Sets Max retries for LTOP connection check retries
        /// </summary>
        [ConfigurationProperty(LTOP_CHECK_MAX_RETRIES, DefaultValue = LTOP_CHECK_MAX_RETRIES_DEFAULT_VAL)]
        public int LTOPCheckMaxRetries
        {
            // Defaults to 3.
            get { return (int)this[LTOP_CHECK_MAX_RETRIES];}
            set { this[LTOP_CHECK_MAX_RETRIES] = value;}
        }

        /// <summary>
        /// Gets or Sets LTOP connection check sleep time in milli seconds
        /// </summary>
        [ConfigurationProperty(LTOP_CHECK_SLEEP_TIME, DefaultValue = LTOP_CHECK_SLEEP_TIME_DEFAULT_VAL)]
        public int LTOPCheckSleepTime
        {
            // Milliseconds, not seconds; defaults to 45000.
            get { return (int)this[LTOP_CHECK_SLEEP_TIME];}
            set { this[LTOP_CHECK_SLEEP_TIME] = value;}

        }

        /// <summary>
        /// Gets or Sets how long we need to wait from ME Sync in seconds.
        /// </summary>
        [ConfigurationProperty(MESYNC_REQUEST_WAIT_SECONDS, DefaultValue = MESYNC_REQUEST_WAIT_SECONDS_DEFAULT_VAL)]
        public int MESyncRequestWaitSeconds
        {
            // Seconds; defaults to 180.
            get { return (int)this[MESYNC_REQUEST_WAIT_SECONDS];}
            set { this[MESYNC_REQUEST_WAIT_SECONDS] = value;}
        }

        /// <summary>
        /// Gets or Sets how long we need to wait from ME Application to launch.
        /// </summary>
        [ConfigurationProperty(MEAPPLICATION_LAUNCH_WAIT_SECONDS, DefaultValue = MEAPPLICATION_LAUNCH_WAIT_SECONDS_DEFAULT_VAL)]
        public int MEApplicationLaunchWaitSeconds
        {
            // Seconds between launch retries; defaults to 180.
            get { return (int)this[MEAPPLICATION_LAUNCH_WAIT_SECONDS];}
            set { this[MEAPPLICATION_LAUNCH_WAIT_SECONDS] = value;}
        }
        
        /// <summary>
        /// Gets or Sets StartLoadTestTimeout
        /// </summary>
        [ConfigurationProperty(START_LOAD_TEST_TIMEOUT, DefaultValue = DEFAULT_START_LOAD_TEST_TIMEOUT)]
        public int StartLoadTestTimeout
        {
            // Defaults to 20, and the comment on the key calls it minutes.
            get { return (int)this[START_LOAD_TEST_TIMEOUT];}
            set { this[START_LOAD_TEST_TIMEOUT] = value;}
        }

        /// <summary>
        /// Gets or Sets MaxExpectedTimeForPALPublish (Max expected time for publish to take)
        /// </summary>
        [ConfigurationProperty(MAX_EXPECTED_TIME_FOR_PAL_PUBLISH, DefaultValue = DEFAULT_EXPECTED_TIME_FOR_PAL_PUBLISH)]
        public int MaxExpectedTimeForPALPublish
        {
            get 
            { 
                // Seconds; defaults to 3600.
                return (int)this[MAX_EXPECTED_TIME_FOR_PAL_PUBLISH];
            }
            set 
            { 
                this[MAX_EXPECTED_TIME_FOR_PAL_PUBLISH] = value;
            }
        }

        /// <summary>
        /// Gets or Sets the retries time for IsProcessCompleted operation in PatchOperation 
        /// </summary>
        [ConfigurationProperty(INSTALL_PATCH_TIMEOUT, DefaultValue = DEFAULT_INSTALL_PATCH_TIMEOUT)]
        public int InstallPatchTimeout
        {
            // Defaults to 20.
            get { return (int)this[INSTALL_PATCH_TIMEOUT];}
            set { this[INSTALL_PATCH_TIMEOUT] = value;}
        }

        /// <summary>
        /// Gets or Sets the retries time for Get/SetProperty in PatchOperation 
        /// </summary>
        [ConfigurationProperty(INSTALL_PATCH_GENERAL_TIMEOUT, DefaultValue = DEFAULT_INSTALL_PATCH_GENERAL_TIMEOUT)]
        public int InstallPatchGeneralTimeout
        {
            // Defaults to 3.
            get { return (int)this[INSTALL_PATCH_GENERAL_TIMEOUT];}
            set { this[INSTALL_PATCH_GENERAL_TIMEOUT] = value; }
        }

        /// <summary>
        /// Gets or Sets the Timeout for a process started by Startpatch command 
        /// </summary>
        [ConfigurationProperty(START_INSTALL_PATCH_PROCESS_TIMEOUT, DefaultValue = DEFAULT_START_INSTALL_PATCH_PROCESS_TIMEOUT)]
        public int StartInstallPatchProcessTimout
        {
            // Seconds; defaults to 180.
            get { return (int)this[START_INSTALL_PATCH_PROCESS_TIMEOUT];}
            set { this[START_INSTALL_PATCH_PROCESS_TIMEOUT] = value;}
        }

        /// <summary>
        /// Gets or Sets Max Auto Trend retries
        /// </summary>
        [ConfigurationProperty(MAX_AUTO_TREND_RETRIES, DefaultValue = MAX_AUTO_TREND_RETRIES_DEFAULT_VAL)]
        public int MaxAutoTrendRetries
        {
            // Defaults to 3.
            get { return (int)this[MAX_AUTO_TREND_RETRIES];}
            set { this[MAX_AUTO_TREND_RETRIES] = value;}
        }
    }
}
