using System;
using System.IO;
using System.Diagnostics;
using System.Configuration;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    /// <summary>
    /// Configuration object definingk the various parameters required by the external logger provider.
    /// </summary>
    public class LoggerConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Path to the directory where the log files are written.
        /// If this parameter is unavailable or invalid, the files will be 
        /// written to the folder defined by LoggerConfiguration.DefaultLogFilesLocation
        /// </summary>
		
        [ConfigurationProperty("LogFilesLocation")]
        public string LogFilesLocation
        {
            // Returns null when the attribute is absent from the section, which makes the listener
            // fall back to DefaultLogFilesLocation.
            get
            {
                return (string)this["LogFilesLocation"];
            }
            set
            {
                this["LogFilesLocation"] = value;
            }
        }

        /// <summary>
        /// Maximum size permitted for log folder in bytes.
        /// If this parameter is unavailable or invalid, the size is
        /// defaulted to 1GB. The size reflects all files in the log folder only (non-recursuve) .
        /// Log files are deleted gradually from the folder, starting from oldest, as more log files are added until the log folder goes below the maximum.
        /// </summary>

        [ConfigurationProperty("MaxLogFolderSize")]
        public long MaxLogFolderSize
        {
            // An absent or zero value is treated by the listener as 1000000000 bytes.
            get
            {
                return (long)this["MaxLogFolderSize"];
            }
            set
            {
                this["MaxLogFolderSize"] = value;
            }
        }

        /// <summary>
        /// Maximum number of days to keep log files in the log folder.
        /// If this parameter is unavailable or invalid, the number of days files are kept is 
        /// defaulted to infinite. The age reflects files in the log folder only (non-recursuve).
        /// </summary>

        [ConfigurationProperty("MaxLogDays")]
        public int MaxLogDays
        {
            // An absent or zero value is treated by the listener as Int32.MaxValue days, so age
            // never triggers a purge.
            get
            {
                return (int)this["MaxLogDays"];
            }
            set
            {
                this["MaxLogDays"] = value;
            }
        }

        /// <summary>
        /// Logging level as defines by System.Diagnostics.TraceLevel complete with possible values.
        /// If the information is invalid or unavailable, the default log level will be used (currently is TraceLevel.Error, but may change without prior notice)
        /// </summary>
        [ConfigurationProperty("LogLevel")]
        public string LogLevel
        {
            // Parsed case-insensitively against TraceLevel names; anything unparsable becomes
            // TraceLevel.Error.
            get
            {
                return (string)this["LogLevel"];
            }
            set
            {
                this["LogLevel"] = value;
            }
        }

        /// <summary>
        /// Default log folder, used in case requested folder is unavailable or invalid
        /// </summary>
        public static string DefaultLogFilesLocation
        {
            get
            {
                // Resolves under the machine-wide application data folder, so every user of the
                // machine writes to the same place.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger.LoggerConstants.LogsLocation);
            }
        }

        /// <summary>
        /// Default log level in case the requested level is unavailable or invalid
        /// </summary>
        public static string DefaultLogLevel
        {
            get
            {
                // Returns the text "Error", matching the form the LogLevel attribute is stored in.
                return System.Diagnostics.TraceLevel.Error.ToString();
            }
        }
    }
}
