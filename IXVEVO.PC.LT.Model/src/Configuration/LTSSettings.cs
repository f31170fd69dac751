using System;
using System.Configuration;
using IXVEVO.PC.Common;
using System.IO;

namespace IXVEVO.PC.LT.Model.Configuration
{
    /// <summary>
    /// This is the configuration File for LT's controller on each load station.
    /// the configuration file have the following Content :
    ///     1. Time periods.
    ///     2. Watchdog check interval
    ///     3. LTOP Controller Name
    ///     
    /// </summary>
    public class LTSSettings : ConfigurationSection
    {

        // The time to wait in case hosts are still not validate.
        public const int DEFUALT_VALIDATE_HOSTS_WAIT_TIME = 300;

        // The time to wait between iterations of the host validation loop Will wait case a given host is not available. 
        public const int DEFUALT_VALIDATE_EACH_HOST_WAIT_TIME = 20;

        // After cntrl.exe launch we going to wait this amount of time
        public const int CNTRL_LAUNCH_WAIT_TIME = 300;

        // after cntrl.exe finished (Wait up is true) LST will wait this amount of time to let cntrl.exe to end !
        public const int DEFAULT_CNTRL_MAX_WAIT_TIME_FOR_PROCESS_DOWN = 10;

        // The max script folder size in MB.
        public const int SCRIPTS_FOLDER_MAXIMUM_SIZE = 20;

        // The minimum number of days we like to keep in the scripts folder for each run.
        public const int SCRIPTS_FOLDER_MAX_DAYS_BACKWARD_TO_KEEP = 2;

        // Donwload scripts wait time.(In Seconds)
        public const int DOWLOAD_SCRIPTS_DEFAULT_WAIT_TIME = 120;

        // The maximum times we will wait for analyze to finish.(12 Hours)
        public const int MAX_EXPECTED_ANALYZE_DEFAULT_TIME = 43200;

        //Time we wait to analysis data operation (Archive/Delete)
        public const int ANALYSIS_DATA_OPERATION_TIME = 600;
        
        //Time we wait for Nv data merge
        public const int NV_ANALYTICS_MERGE_TIME = 600; 
        
        // Orphan Run Check Max retries and Sleep Time
        public const int ORPHAN_RUN_CHECK_MAX_RETRIES_DEFAULT_VAL = 3;
        /// <summary>
        /// Seconds to sleep between orphan run check retries; with the default of 3 retries that is
        /// up to 90 seconds of waiting.
        /// </summary>
        public const int ORPHAN_RUN_CHECK_SLEEP_TIME_DEFAULT_VAL = 30;
  
        // The max number of scripts download executed in parallel in Analysis Data usage.
        public const int NUMBER_CONCURRENT_SCRIPTS_DOWNLOADS = 4;

        /// <summary>
        /// Default wait in seconds between collator requests to the slave MESync service (180 = 3
        /// minutes).
        /// </summary>
        public const int MESYNC_REQUEST_WAIT_SECONDS_DEFAULT_VAL = 180;

        /// <summary>
        /// Default value for the CompressionMode key; the property treats it only as an int and
        /// gives it no meaning here.
        /// </summary>
        public const int DEFUALT_COMPRESSION_MODE = 2;

        /// <summary>
        /// By default the controller is launched without interactive mode.
        /// </summary>
        public const bool DEFUALT_LAUNCH_CNTRL_IN_INTERACTIVE_MODE = false;

        /// <summary>
        /// Default wait for init_vuser, used when the InitVuserWaitTime key is absent.
        /// </summary>
        public const int INIT_VUSER_DEFAULT_WAIT_TIME = 100; // In seconds.

        /// <summary>
        /// Free disk space in MB required before a new data processing scenario starts when the key
        /// is absent.
        /// </summary>
        public const int DEFAULT_MINIMUM_DISK_SPACE_NEEDED_IN_MB = 500;

        /// <summary>
        /// 4 * 60 * 60 = 14400 seconds.
        /// </summary>
        public const int DEFAULT_COLLATE_TIMEOUT = 4*60*60; // 4 Hours;

        /// <summary>
        /// Same 14400 seconds as the collate default, but DeleteResultsTimeout reads and writes the
        /// collate key, so this default only applies through the attribute.
        /// </summary>
        public const int DEFAULT_DELETE_RESULTS_TIMEOUT = 4*60*60; // 4 Hours

        /// <summary>
        /// The only private default constant in this group, so it is visible only to this class;
        /// 1200 seconds = 20 minutes.
        /// </summary>
        private const int MAX_TIME_FOR_OTA_SERVICE_READINESS = 1200; //in seconds = 20 minutes

        public const int DEFAULT_ANALYSIS_SERVICE_READINESS_WAIT_TIME = 180; // 3 minutes

        //*
        //* Configuration file keys
        //*

        //Interval in seconds between checking online data folder maintenance needs
        private const string ONLINE_DATA_FOLDER_MAINTENANCE_INTERVAL = "OnlineDataFolderMaintenanceInterval";
        /// <summary>
        /// 24 * 60 * 60 = 86400 seconds, so maintenance runs once a day by default.
        /// </summary>
        private const int ONLINE_DATA_FOLDER_MAINTENANCE_INTERVAL_IN_SECONDS = 24 * 60 * 60; // 24 hours

        //Online data folder max size in MB
        private const string ONLINE_DATA_FOLDER_MAX_SIZE = "OnlineDataFolderMaxSize";
        /// <summary>
        /// 10240 MB = 10 * 1024, that is 10 GB.
        /// </summary>
        private const int ONLINE_DATA_FOLDER_MAX_SIZE_IN_MB = 10240; // 10 GB

        //Amount of days backward any file should exist in the online data folder
        // without being accessed for it to be considered for deletion
        private const string ONLINE_DATA_FOLDER_DAYS_TO_KEEP_NONE_ACCESSED_FILES = "OnlineDataFolderDaysToKeepNoneAccessedFiles";
        /// <summary>
        /// Files not accessed for 30 days become candidates for deletion by default.
        /// </summary>
        private const int ONLINE_DATA_DAYS_TO_KEEP_NONE_ACCESSED_FILES = 30; // 30 days

        /// <summary>
        /// The Key for the LTOP Name in the XML file.
        /// </summary>
        private const string LTOP_NAME = "ltopName";

        /// <summary>
        /// The Key For the Enable Scheduler flag (true/false) in the XML file. 
        /// </summary>
        private const string ENABLE_ACTIVITY_SCHEDULER = "ActivitySchedulerEnabled";

        /// <summary>
        /// The key for the Scheduler interval (in seconds) in XML file.
        /// </summary>
        private const string ACTIVITY_SCHEDULER_INTERVAL = "ActivitySchedulerInterval";

        /// <summary>
        /// The key for the Update Run Statistics interval (in seconds) in XML file.
        /// </summary>
        private const string UPDATE_RUN_STATISTICS_INTERVAL = "UpdateRunStatisticsInterval";

        /// <summary>
        /// The Key for the WatchDog Check Interval in XML file. 
        /// </summary>
        private const string WATCHDOG_CHECK_INTERVAL = "WatchDogCheckInterval";

        /// <summary>
        /// Key for the run integrity watchdog interval, kept apart from the general watchdog
        /// interval although both default to 300 seconds.
        /// </summary>
        private const string RUN_INTEGRITY_WATCHDOG_CHECK_INTERVAL = "RunIntegrityWatchDogCheckInterval";

        /// <summary>
        /// The Key for the script folder maintenance (delete scripts older than X days) in XML file.
        /// </summary>
        private const string SCRIPTS_FOLDER_MAINTENANCE_INTERVAL = "ScriptsFolderMaintenanceInterval";

        /// <summary>
        /// The Key for the script folder maximum size in MB in the XML file.
        /// </summary>
        private const string SCRIPTS_FOLDER_MAX_SIZE = "ScriptsFolderMaxSize";

        /// <summary>
        /// The Key for the script folder direction. The name of the value suppose to be a little diffrient the minimum days backward to keep
        /// is actually number of days from run max duration + simulation ungentlteStop + the maintenance interval.
        /// </summary>
        private const string SCRIPTS_FOLDER_DAYS_BACKWARD_TO_KEEP = "ScriptsFolderDaysBackwardToKeep";

        // Key to the value of the wait in seconds between collator requests to the slave MESync service
        private const string MESYNC_REQUEST_WAIT_SECONDS = "MESyncRequestWaitSeconds";

        // Key for the value to hold the time to wait in case Hosts are not validated.
        private const string VALIDATE_HOST_WAIT_TIME = "ValidateHostsWaitSec";

        // Key for the value to hold the time to wait between each iteration of the host validation loop
        // (how long to wait in case a given host is not available. 
        private const string VALIDATE_EACH_HOST_WAIT_TIME = "ValidateEachHostsWaitSec";

        // Key for the value to hold the time to wait cntrl.exe to launch.
        private const string CONTROLLER_WAIT_TIME = "CntrlWaitSeconds";

        // Key for the value to hold a flag (True/False) if we want to enable state service recover.
        private const string ENABLE_SERVICE_STATE_RECOVERY = "EnableServiceStateRecovery";

        // Key for the value to hold the wait time to donwload scripts (in seconds).
        private const string DOWLOAD_SCRIPTS_WAIT_TIME = "DownloadScriptsTimeOut";

        // Key for the value to hold the maximum expected time analyze should take (NO MARGOTS/OVERLOAD).
        private const string MAX_EXPECTED_TIME_FOR_ANALYZE_MS = "MaxExpectedTimeForDPMS";

        /// <summary>
        /// Keys for the orphan run checks; only the retry count and sleep time have named default
        /// constants, and the two thresholds use literal defaults on their properties.
        /// </summary>
        private const string ORPHAN_RUN_CHECK_MAX_RETRIES = "OrphanRunCheckMaxRetries";
        private const string ORPHAN_RUN_CHECK_SLEEP_TIME = "OrphanRunCheckSleepTime";
        private const string ORPHAN_RUN_STATISTICS_FAILURE_THRESHOLD = "OrphanRunStatisticsFailureThreshold";
        private const string ORPHAN_RUN_PERIODIC_MISSES_THRESHOLD = "OrphanRunPeriodicMissesThreshold";

        /// <summary>
        /// Key for the value of n_concurrent_scripts_download
        /// </summary>
        private const string CONCURRENT_SCRIPTS_DOWNLOADS = "ConcurrentScriptsDownloads";

        /// <summary>
        /// Key for deciding on the compression method used for state indexes and all its files
        /// </summary>
        private const string COMPRESSION_MODE = "CompressionMode";

        /// <summary>
        /// Key for controller launch mode (HIDDEN OR INTERACTIVE).
        /// </summary>
        public const string LAUNCH_CNTRL_IN_INTERACTIVE_MODE = "CntrlInInteractiveMode";

        /// <summary>
        /// Key for the init_vuser wait time in sec.
        /// </summary>
        public const string INIT_VUSER_WAIT_TIME = "InitVuserWaitTime";

        /// <summary>
        /// Key for the max time to wait for controller process to exit after ends all vusers.
        /// </summary>
        private const string MAX_CNTRL_PROCESS_DOWN_WAIT_TIME = "WaitTimeForCntrlProcessDown";


        /// <summary>
        /// Key for the Min available disk space before starting a new dataprocessing scenario 
        /// </summary>
        private const string MINIMUM_DISK_SPACE_NEEDED_IN_MB = "MinDiskSpaceInMB";


        /// <summary>
        /// Key for getting the Time out of collate 
        /// </summary>
        private const string COLLATE_TIME_OUT = "CollateTimeOut";


        /// <summary>
        /// Key for getting the Time out of collate 
        /// </summary>
        private const string DELETE_RESULTS_TIMEOUT = "CollateTimeOut"; 

        /// <summary>
        /// Key for getting the Time out of analysis data operation 
        /// </summary>
        private const string ANALYSIS_DATA_OPERATION_TIMEOUT = "AnalysisDataOperationTimeOut"; 
       
        /// <summary>
        /// Key for getting the Time out of NvData 
        /// </summary>
        private const string NV_ANALYTICS_MERGE_TIMEOUT = "NvAnalyticsMergeTimeOut"; 

        /// <summary>
        /// Key for how long to wait for the OTA service to become ready, in seconds.
        /// </summary>
        private const string OTA_SERVICE_READINESS_TIMEOUT = "OTAServiceReadinessTimeout";

        /// <summary>
        /// Key for how long to wait for the analysis service to become ready, in seconds.
        /// </summary>
        private const string ANALYSIS_SERVICE_READINESS_TIMEOUT = "AnalysisServiceReadinessTimeout";

        /// <summary>
        /// QC URL value in the lt.config file
        /// </summary>
        private const string QC_URL = "qcUrl";






        //*
        //* Configuration file Methods
        //*


        /// <summary>
        /// Gets or Sets The Name of the LTOP
        /// </summary>
        [ConfigurationProperty(LTOP_NAME)]
        public string Name
        {
            // The property declares no DefaultValue, so a missing key leads to the machine name
            // fallback below.
            get
            {
                // Read the value of the key if it is exeists, if not go for the default value which is the computer name.
                if (!string.IsNullOrEmpty(this[LTOP_NAME] as string))
                {
                    // A missing key reads as an empty string, so only a non-empty value is
                    // returned as is.
                    return this[LTOP_NAME].ToString();
                }
                else
                {
                    // The machine name is taken on every read and is never written back into the
                    // section.
                    return System.Environment.MachineName;
                }
            }
            set
            {
                // Once a non-empty value is stored, the getter no longer falls back to the machine name.
                this[LTOP_NAME] = value;
            }
            
        } //LtopName

        /// <summary>
        /// Gets or Sets Wheter the scheduler is enabled/Disabled.
        /// </summary>
        [ConfigurationProperty(ENABLE_ACTIVITY_SCHEDULER, DefaultValue = true)]
        public bool IsSchedulerEnabled
        {
            get
            {
                // The cast only works because DefaultValue = true keeps the value a bool when the
                // key is missing.
                return (bool)this[ENABLE_ACTIVITY_SCHEDULER];
            }
            set
            {
                this[ENABLE_ACTIVITY_SCHEDULER] = value;
            }
        } //IsSechedurelEnable



        /// <summary>
        /// Gets or Sets the Activity Scheduler Interval (In Seconds)
        /// </summary>
        [ConfigurationProperty(ACTIVITY_SCHEDULER_INTERVAL, DefaultValue = 30)]
        public int SchedulerInterval
        {
            get
            {
                // Seconds; defaults to 30 when the key is absent.
                return (int)this[ACTIVITY_SCHEDULER_INTERVAL];
            }
            set
            {
                this[ACTIVITY_SCHEDULER_INTERVAL] = value;
            }
        } //ActivitySchedulerInterval


        /// <summary>
        /// Gets or Sets the Update Run Staistics Interval (In Seconds)
        /// </summary>
        [ConfigurationProperty(UPDATE_RUN_STATISTICS_INTERVAL, DefaultValue = 120)]
        public int UpdateRunStatisticsInterval
        {
            get
            {
                // Seconds; defaults to 120 when the key is absent.
                return (int)this[UPDATE_RUN_STATISTICS_INTERVAL];
            }
            set
            {
                this[UPDATE_RUN_STATISTICS_INTERVAL] = value;
            }
        } //UpdateRunStatisticsInterval

        /// <summary>
        /// Gets or Sets the WatchDog Check Interval (In Seconds)
        /// </summary>
        [ConfigurationProperty(WATCHDOG_CHECK_INTERVAL, DefaultValue = 300)]
        public int WatchDogCheckInterval
        {
            get
            {
                // Seconds; defaults to 300, which is 5 minutes.
                return (int)this[WATCHDOG_CHECK_INTERVAL];
            }
            set
            {
                this[WATCHDOG_CHECK_INTERVAL] = value;
            }
        } //WatchDogCheckInterval


        /// <summary>
        /// Interval in seconds for the run integrity watchdog; defaults to 300 like the general
        /// watchdog, but is set on its own key.
        /// </summary>
        [ConfigurationProperty(RUN_INTEGRITY_WATCHDOG_CHECK_INTERVAL, DefaultValue = 300)]
        public int RunIntegrityWatchDogCheckInterval
        {
            get
            {
                // The cast relies on the DefaultValue of 300 being applied when the key is
                // missing.
                return (int)this[RUN_INTEGRITY_WATCHDOG_CHECK_INTERVAL];
            }
            set
            {
                this[RUN_INTEGRITY_WATCHDOG_CHECK_INTERVAL] = value;
            }
        } //RunIntegrityWatchDogCheckInterval


        /// <summary>
        /// Gets or Sets the ScriptsFolderMaintenance Interval (In Seconds)
        /// </summary>
        [ConfigurationProperty(SCRIPTS_FOLDER_MAINTENANCE_INTERVAL, DefaultValue = 600)]
        public int ScriptsFolderMaintenanceInterval
        {
            get
            {
                // Seconds; defaults to 600, which is 10 minutes.
                return (int)this[SCRIPTS_FOLDER_MAINTENANCE_INTERVAL];
            }
            set
            {
                this[SCRIPTS_FOLDER_MAINTENANCE_INTERVAL] = value;
            }
        } //ScriptsFolderMaintenanceInterval


        /// <summary>
        /// Gets or Sets the Online Data Folder Maintenance Interval (In Seconds)
        /// </summary>
        [ConfigurationProperty(ONLINE_DATA_FOLDER_MAINTENANCE_INTERVAL, DefaultValue = ONLINE_DATA_FOLDER_MAINTENANCE_INTERVAL_IN_SECONDS)]
        public int OnlineDataFolderMaintenanceInterval
        {
            get
            {
                // Seconds; defaults to 86400, one day.
                return (int)this[ONLINE_DATA_FOLDER_MAINTENANCE_INTERVAL];
            }
            set
            {
                this[ONLINE_DATA_FOLDER_MAINTENANCE_INTERVAL] = value;
            }
        } //OnlineDataFolderMaintenanceInterval


        /// <summary>
        /// Gets or Sets the Online Data Folder Max Size (In Megabytes)
        /// </summary>
        [ConfigurationProperty(ONLINE_DATA_FOLDER_MAX_SIZE, DefaultValue = ONLINE_DATA_FOLDER_MAX_SIZE_IN_MB)]
        public int OnlineDataFolderMaxSize
        {
            get
            {
                // Megabytes; defaults to 10240.
                return (int)this[ONLINE_DATA_FOLDER_MAX_SIZE];
            }
            set
            {
                this[ONLINE_DATA_FOLDER_MAX_SIZE] = value;
            }
        } //OnlineDataFolderMaxSize

        /// <summary>
        /// Gets or Sets the amount of days backward any file should exist in the online data folder
        /// without being accessed for it to be considered for deletion
        /// (In Days)
        /// </summary>
        [ConfigurationProperty(ONLINE_DATA_FOLDER_DAYS_TO_KEEP_NONE_ACCESSED_FILES, DefaultValue = ONLINE_DATA_DAYS_TO_KEEP_NONE_ACCESSED_FILES)]
        public int OnlineDataFolderDaysToKeepNoneAccessedFiles
        {
            get
            {
                // Days; defaults to 30.
                return (int)this[ONLINE_DATA_FOLDER_DAYS_TO_KEEP_NONE_ACCESSED_FILES];
            }
            set
            {
                this[ONLINE_DATA_FOLDER_DAYS_TO_KEEP_NONE_ACCESSED_FILES] = value;
            }
        } //OnlineDataDaysToKeep




        /// <summary>
        /// Gets or Sets the Script Folder Maximum Size.
        /// </summary>
        [ConfigurationProperty(SCRIPTS_FOLDER_MAX_SIZE, DefaultValue = SCRIPTS_FOLDER_MAXIMUM_SIZE)]
        public int ScriptsFolderMaxSize
        {
            get
            {
                // Megabytes; defaults to 20.
                return (int)this[SCRIPTS_FOLDER_MAX_SIZE];
            }
            set
            {
                this[SCRIPTS_FOLDER_MAX_SIZE] = value;
            }
        } //ScriptsFolderMaxSize


        /// <summary>
        /// Gets or Sets the Script Folder Days Backward to keep
        /// </summary>
        [ConfigurationProperty(SCRIPTS_FOLDER_DAYS_BACKWARD_TO_KEEP, DefaultValue = SCRIPTS_FOLDER_MAX_DAYS_BACKWARD_TO_KEEP)]
        public int ScriptsFolderDaysBackwardToKeep
        {
            get
            {
                // Days; defaults to 2.
                return (int)this[SCRIPTS_FOLDER_DAYS_BACKWARD_TO_KEEP];
            }
            set
            {
                this[SCRIPTS_FOLDER_DAYS_BACKWARD_TO_KEEP] = value;
            }
        } //ScriptsFolderDaysBackwardToKeep


        /// <summary>
        /// Gets or Sets the Max Wait time time to wait in case Hosts are not validated.
        /// </summary>
        [ConfigurationProperty(VALIDATE_HOST_WAIT_TIME, DefaultValue = DEFUALT_VALIDATE_HOSTS_WAIT_TIME)]
        public int ValidateHostsWaitTime
        {
            get
            {
                // Seconds; defaults to 300.
                return (int)this[VALIDATE_HOST_WAIT_TIME];
            }
            set
            {
                this[VALIDATE_HOST_WAIT_TIME] = value;
            }
        } //ValidateHostsWaitTime

       
        ///<summary>
        /// Gets or Sets the time to wait between each iteration of the host validation loop 
        /// (how long to wait in case a given host is not available. 
        /// (In Seconds)
        /// </summary>
        [ConfigurationProperty(VALIDATE_EACH_HOST_WAIT_TIME, DefaultValue = DEFUALT_VALIDATE_EACH_HOST_WAIT_TIME)]
        public int ValidateEachHostsWaitTime
        {
            get
            {
                // Seconds; defaults to 20, paid for each host that is not available on a pass.
                return (int)this[VALIDATE_EACH_HOST_WAIT_TIME];
            }
            set
            {
                this[VALIDATE_EACH_HOST_WAIT_TIME] = value;
            }
        } //ValidateEachHostsWaitTime


        /// <summary>
        /// Gets or Sets the controller (cntrl.exe) launch wait time. The value represented as seconds.
        /// </summary>
        [ConfigurationProperty(CONTROLLER_WAIT_TIME, DefaultValue = CNTRL_LAUNCH_WAIT_TIME)]
        public int ControllerWaitTime
        {
            get
            {
                // Seconds; defaults to 300.
                return (int)this[CONTROLLER_WAIT_TIME];
            }
            set
            {
                this[CONTROLLER_WAIT_TIME] = value;
            }
        } //ControllerWaitTime        

        /// <summary>
        /// Gets or Sets the donwload scripts wait time. The value represented as seconds.
        /// </summary>
        [ConfigurationProperty(DOWLOAD_SCRIPTS_WAIT_TIME, DefaultValue = DOWLOAD_SCRIPTS_DEFAULT_WAIT_TIME)]
        public int DownloadScriptsWaitTime
        {
            get
            {
                // Seconds; defaults to 120.
                return (int)this[DOWLOAD_SCRIPTS_WAIT_TIME];
            }
            set
            {
                this[DOWLOAD_SCRIPTS_WAIT_TIME] = value;
            }
        } //DownloadScriptsWaitTime       
        
        /// <summary>
        /// Gets or Sets the informatino about if we want to use State service recovery
        /// </summary>
        [ConfigurationProperty(ENABLE_SERVICE_STATE_RECOVERY, DefaultValue = true)]
        public bool EnableStateServiceRecovery
        {
            get
            {
                // Defaults to true, so state service recovery stays on unless the configuration
                // turns it off.
                return (bool)this[ENABLE_SERVICE_STATE_RECOVERY];
            }
            set
            {
                this[ENABLE_SERVICE_STATE_RECOVERY] = value;
            }
        } //EnableStateServiceRecovery


        /// <summary>
        /// Gets or Sets the Max Expected time for DPMS.
        /// </summary>
        [ConfigurationProperty(MAX_EXPECTED_TIME_FOR_ANALYZE_MS, DefaultValue = MAX_EXPECTED_ANALYZE_DEFAULT_TIME)]
        public int MaxExpectedTimeForAnalyze
        {
            get
            {
                // Although the key name ends in MS, the default 43200 is the 12 hours in seconds
                // given on the constant.
                return (int)this[MAX_EXPECTED_TIME_FOR_ANALYZE_MS];
            }
            set
            {
                this[MAX_EXPECTED_TIME_FOR_ANALYZE_MS] = value;
            }
        } //MaxExpectedTimeForAnalyze

        /// <summary>
        /// Unlike Name, this has neither a DefaultValue nor a null check before ToString.
        /// </summary>
        [ConfigurationProperty(QC_URL)]
        public string QcUrl
        {
            get
            {
                // Read directly as the stored value's text.
                return this[QC_URL].ToString();
            }
            set
            {
                this[QC_URL] = value;
            }

        }//QcUrl Url


        /// <summary>
        /// Gets or Sets the maximum number of retries for orphan run check
        /// </summary>
        [ConfigurationProperty(ORPHAN_RUN_CHECK_MAX_RETRIES, DefaultValue = ORPHAN_RUN_CHECK_MAX_RETRIES_DEFAULT_VAL)]
        public int OrphanRunCheckMaxRetries
        {
            get
            {
                // Number of attempts for the orphan run check; defaults to 3.
                return (int)this[ORPHAN_RUN_CHECK_MAX_RETRIES];
            }
            set
            {
                this[ORPHAN_RUN_CHECK_MAX_RETRIES] = value;
            }
        }


        /// <summary>
        /// Gets or Sets the orphan run check sleep period time
        /// </summary>
        [ConfigurationProperty(ORPHAN_RUN_CHECK_SLEEP_TIME, DefaultValue = ORPHAN_RUN_CHECK_SLEEP_TIME_DEFAULT_VAL)]
        public int OrphanRunCheckSleepTime
        {
            get
            {
                // Seconds between orphan run check attempts; defaults to 30.
                return (int)this[ORPHAN_RUN_CHECK_SLEEP_TIME];
            }
            set
            {
                this[ORPHAN_RUN_CHECK_SLEEP_TIME] = value;
            }

        }

        /// <summary>
        /// Gets or Sets the orphan run statistics failure threshold
        /// </summary>
        [ConfigurationProperty(ORPHAN_RUN_STATISTICS_FAILURE_THRESHOLD, DefaultValue = 2)]
        public int OrphanRunStatisticsFailureThreshold
        {
            get
            {
                // Defaults to 2, set as a literal on the attribute rather than through a named
                // constant.
                return (int)this[ORPHAN_RUN_STATISTICS_FAILURE_THRESHOLD];
            }
            set
            {
                this[ORPHAN_RUN_STATISTICS_FAILURE_THRESHOLD] = value;
            }
        }

        /// <summary>
        /// Gets or Sets the orphan periodic checks misses threshold
        /// </summary>
        [ConfigurationProperty(ORPHAN_RUN_PERIODIC_MISSES_THRESHOLD, DefaultValue = 5)]
        public int OrphanRunPeriodicMissesThreshold
        {
            get
            {
                // Defaults to 5, set as a literal on the attribute.
                return (int)this[ORPHAN_RUN_PERIODIC_MISSES_THRESHOLD];
            }
            set
            {
                this[ORPHAN_RUN_PERIODIC_MISSES_THRESHOLD] = value;
            }
        }

        /// <summary>
        /// Gets or Sets Time from ME Sync in Seconds
        /// </summary>
        [ConfigurationProperty(MESYNC_REQUEST_WAIT_SECONDS, DefaultValue = MESYNC_REQUEST_WAIT_SECONDS_DEFAULT_VAL)]
        public int MESyncRequestWaitSeconds
        {
            get
            {
                // Seconds; defaults to 180.
                return (int)this[MESYNC_REQUEST_WAIT_SECONDS];
            }
            set
            {
                this[MESYNC_REQUEST_WAIT_SECONDS] = value;
            }
        } //MESyncRequestWaitSeconds


        /// <summary>
        /// Gets or Sets n_concurrent_scripts
        /// </summary>
        [ConfigurationProperty(CONCURRENT_SCRIPTS_DOWNLOADS, DefaultValue = NUMBER_CONCURRENT_SCRIPTS_DOWNLOADS)]
        public int ConcurrentScriptsDownloads
        {
            get
            {
                // Upper limit on parallel script downloads; defaults to 4.
                return (int)this[CONCURRENT_SCRIPTS_DOWNLOADS];

            }
            set
            {
                this[CONCURRENT_SCRIPTS_DOWNLOADS] = value;
            }
        }

        /// <summary>
        /// Gets or Sets the compression mode  
        /// Default/Snappy
        /// </summary>
        [ConfigurationProperty(COMPRESSION_MODE, DefaultValue = DEFUALT_COMPRESSION_MODE)]
        public int CompressionMode
        {
            get
            {
                // Defaults to 2 from DEFUALT_COMPRESSION_MODE.
                return (int)this[COMPRESSION_MODE];

            }
            set
            {
                this[COMPRESSION_MODE] = value;
            }
        }

        /// <summary>
        /// Gets or Sets controller interactive mode.
        /// </summary>
        [ConfigurationProperty(LAUNCH_CNTRL_IN_INTERACTIVE_MODE, DefaultValue = DEFUALT_LAUNCH_CNTRL_IN_INTERACTIVE_MODE)]
        public bool CntrlInInteractiveMode
        {
            get
            {
                // Defaults to false, so the controller is launched in hidden mode unless
                // configured otherwise.
                return (bool)this[LAUNCH_CNTRL_IN_INTERACTIVE_MODE];
            }

            set
            {
                this[LAUNCH_CNTRL_IN_INTERACTIVE_MODE] = value;
            }
        }

        /// <summary>
        /// Gets or Sets the max time to wait for controller process to exit after ends all vusers.
        /// </summary>
        [ConfigurationProperty(MAX_CNTRL_PROCESS_DOWN_WAIT_TIME, DefaultValue = DEFAULT_CNTRL_MAX_WAIT_TIME_FOR_PROCESS_DOWN)]
        public int WaitTimeForCntrlProcessDown
        {
            get
            {
                // Seconds; defaults to 10.
                return (int)this[MAX_CNTRL_PROCESS_DOWN_WAIT_TIME];
            }
            set
            {
                this[MAX_CNTRL_PROCESS_DOWN_WAIT_TIME] = value;
            }
        }

        /// <summary>
        /// Gets or Sets InitVuser wait time.
        /// </summary>
        [ConfigurationProperty(INIT_VUSER_WAIT_TIME, DefaultValue = INIT_VUSER_DEFAULT_WAIT_TIME)]
        public int InitVuserWaitTime
        {
            get
            {
                // Seconds; defaults to 100.
                return (int)this[INIT_VUSER_WAIT_TIME];
            }
            set
            {
                this[INIT_VUSER_WAIT_TIME] = value;
            }
        }


        /// <summary>
        /// Gets or Sets the required disk free space before starting a new data processing scenario
        /// </summary>
        [ConfigurationProperty(MINIMUM_DISK_SPACE_NEEDED_IN_MB, DefaultValue = DEFAULT_MINIMUM_DISK_SPACE_NEEDED_IN_MB)]
        public int MinDiskSpaceInMB
        {
            get
            {
                // Megabytes; defaults to 500.
                return (int)this[MINIMUM_DISK_SPACE_NEEDED_IN_MB];
            }
            set
            {
                this[MINIMUM_DISK_SPACE_NEEDED_IN_MB] = value;
            }
        }


        /// <summary>
        /// Gets or Sets Collate Time out In seconds
        /// </summary>
        [ConfigurationProperty(COLLATE_TIME_OUT, DefaultValue = DEFAULT_COLLATE_TIMEOUT)]
        public int CollateTimeOut
        {
            get
            {
                // Seconds; defaults to 14400, which is 4 hours.
                return (int)this[COLLATE_TIME_OUT];
            }
            set
            {
                this[COLLATE_TIME_OUT] = value;
            }
        }

        /// <summary>
        /// Gets or Sets Delete Results Time out In seconds
        /// </summary>
        [ConfigurationProperty(DELETE_RESULTS_TIMEOUT, DefaultValue = DEFAULT_DELETE_RESULTS_TIMEOUT)]
        public int DeleteResultsTimeout
        {
            // Reads the CollateTimeOut key, so this property always returns the same value as
            // CollateTimeOut.
            get
            {
                // Same storage slot as CollateTimeOut.
                return (int)this[COLLATE_TIME_OUT];
            }
            set
            {
                // Writing here also changes CollateTimeOut.
                this[COLLATE_TIME_OUT] = value;
            }
        }

        /// <summary>
        /// Gets or Sets Analysis Data Operation Time out In seconds
        /// </summary>
        [ConfigurationProperty(ANALYSIS_DATA_OPERATION_TIMEOUT, DefaultValue = ANALYSIS_DATA_OPERATION_TIME)]
        public int AnalysisDataOperationTimeOut
        {
            get
            {
                // Seconds; defaults to 600.
                return (int)this[ANALYSIS_DATA_OPERATION_TIMEOUT];
            }
            set
            {
                this[ANALYSIS_DATA_OPERATION_TIMEOUT] = value;
            }
        }

        /// <summary>
        /// Gets or Sets Nv Analytics Merge Time out In seconds
        /// </summary>
        [ConfigurationProperty(NV_ANALYTICS_MERGE_TIMEOUT, DefaultValue = NV_ANALYTICS_MERGE_TIME)]
        public int NvAnalyticsMergeTimeOut
        {
            get
            {
                // Seconds; defaults to 600.
                return (int)this[NV_ANALYTICS_MERGE_TIMEOUT];
            }
            set
            {
                this[NV_ANALYTICS_MERGE_TIMEOUT] = value;
            }
        }

        /// <summary>
        /// Seconds to wait for the OTA service to become ready; defaults to 1200, which is 20
        /// minutes.
        /// </summary>
        [ConfigurationProperty(OTA_SERVICE_READINESS_TIMEOUT, DefaultValue = MAX_TIME_FOR_OTA_SERVICE_READINESS)]
        public int OTAServiceReadinessTimeout
        {
            get
            {
                // The cast relies on the DefaultValue being applied when the key is missing.
                return (int)this[OTA_SERVICE_READINESS_TIMEOUT];
            }
            set
            {
                this[OTA_SERVICE_READINESS_TIMEOUT] = value;
            }
        }

        /// <summary>
        /// Seconds to wait for the analysis service to become ready; defaults to 180, which is 3
        /// minutes.
        /// </summary>
        [ConfigurationProperty(ANALYSIS_SERVICE_READINESS_TIMEOUT, DefaultValue = DEFAULT_ANALYSIS_SERVICE_READINESS_WAIT_TIME)]
        public int AnalysisServiceReadinessTimeout
        {
            get
            {
                // The cast relies on the DefaultValue being applied when the key is missing.
                return (int)this[ANALYSIS_SERVICE_READINESS_TIMEOUT];
            }
            set
            {
                this[ANALYSIS_SERVICE_READINESS_TIMEOUT] = value;
            }
        }



    } //LTSSettings
}
