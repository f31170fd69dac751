using System;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Dorvevia.VersionInfo;
using System.Linq;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    /// <summary>
    /// Describe a log listener object. This object will listen to 
    /// Trace messages written to the trace listener, and write them to the log file 
    /// according the predefined parameters
    /// </summary>
    class LogListener : DefaultTraceListener
    {
        /// <summary>
        /// Holds the active level and gates every message; LogLevel reads and writes it.
        /// </summary>
        private TraceSwitch _logLevelSwitch;
        // After 1MB of log file, start a new log file
        private const int LogFilesSizeLimit = 1000000;
        /// <summary>
        /// Counts characters written since the current file started, not bytes, so the limit is
        /// approximate.
        /// </summary>
        private int _logFileSize;
        private string _logFilesPath = string.Empty;
        public const string LogErrorPrefix = "ERROR:";

        // The following properties define the LoggerConfiguration file parameters
        private long _maxLogFolderSize;
        /// <summary>
        /// Zero means unset and is replaced in InitializeLogConfiguration.
        /// </summary>
        private int _maxLogDays;
        private LoggerConfiguration _loggerConfiguration;
        private string _logMainFolder;
        
        /// <summary>
        /// Maps an event type onto the switch scale so it can be compared with the configured
        /// level; Critical counts as Error, and unlisted types count as Info.
        /// </summary>
        private TraceLevel Level(TraceEventType eventType)
        {
            switch (eventType)
            {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                    return TraceLevel.Error;
                case TraceEventType.Warning:
                    return TraceLevel.Warning;
                case TraceEventType.Verbose:
                    return TraceLevel.Verbose;
                case TraceEventType.Information:
                    return TraceLevel.Info;
                default:
                    return TraceLevel.Info;
            }
        }

        /// <summary>
        /// Reads the "LogConfig" section. Any failure, including a missing section that makes the
        /// cast yield null, is swallowed and the defaults below apply.
        /// </summary>
        private void InitializeLogConfiguration()
        {
            try
            {
                _loggerConfiguration = (LoggerConfiguration)ConfigurationManager.GetSection("LogConfig");
                _logMainFolder = _loggerConfiguration.LogFilesLocation;
                _maxLogDays = _loggerConfiguration.MaxLogDays;
                _maxLogFolderSize = _loggerConfiguration.MaxLogFolderSize;
                // Setting LogLevel here can start a log file, so this runs before the folder
                // fallback below; a missing folder at that point throws and is swallowed.
                LogLevel = Enum.TryParse<TraceLevel>(_loggerConfiguration.LogLevel, true, out TraceLevel parsedLogLevel) ? parsedLogLevel : TraceLevel.Error;
            }
            catch {}

            // Validate values or use default
            if (_maxLogFolderSize == 0)
                _maxLogFolderSize = 1000000000; // 1GB
            // Int32.MaxValue days means file age never causes a purge.
            if (_maxLogDays == 0)
                _maxLogDays = Int32.MaxValue;  // forever...
            if (string.IsNullOrEmpty(_logMainFolder))
            {
                _logMainFolder = LoggerConfiguration.DefaultLogFilesLocation;
                // Goes through the trace system, so it reaches this listener only if it is
                // registered and verbose.
                Trace.WriteLine(string.Format("Failed to get log location, defaulting to '{0}'",_logMainFolder));
            }
        }

        /// <summary>
        /// Built once from the main folder plus the process name, and created if absent; later
        /// calls reuse the cached path.
        /// </summary>
        private string LogFilesPath
        {
            get
            {
                if (string.IsNullOrEmpty(_logFilesPath))
                {
                    // Trailing backslashes are trimmed so a configured "C:\Logs\" does not produce
                    // a doubled separator.
                    string processFolder = String.Format("{0}\\{1}",
                                                        _logMainFolder.TrimEnd('\\'),
                                                        Process.GetCurrentProcess().ProcessName);
                    if (!Directory.Exists(processFolder))
                        Directory.CreateDirectory(processFolder);
                    _logFilesPath = processFolder;
                }
                return _logFilesPath;
            }
        }

        private void GenerateNewLogFileName()
        {
            // Names by time of day only, e.g. 14:07:09.1234567 gives
            // SseAgentLog_14_07_09.1234567.log. The date is not included, so names can repeat on
            // another day.
            string logFileName = string.Format("SseAgentLog_{0}.{1}",
                                                    DateTime.Now.TimeOfDay,
                                                    LogFileExtension
                                                    );

            // LogFileName is the base DefaultTraceListener property, so every later base.WriteLine
            // goes to this file.
            LogFileName =
                        string.Format("{0}\\{1}",
                        /*0*/LogFilesPath,
                        /*1*/logFileName.Replace(":", "_")  // avoid ':' in file name
                        );
        }

        /// <summary>
        /// Order matters: the counter is reset and the folder purged before the name changes, so
        /// the file about to be written is never purged, and the header lines are counted into the
        /// new file.
        /// </summary>
        private void CreateNewLogFile()
        {
            // Reset current log file size count
            _logFileSize = 0;

            // Cleanup old log files
            PurgeOldLogFiles();

            GenerateNewLogFileName();

            // The header bypasses DoLog, so it is not counted toward the size limit and raises no
            // event.
            base.WriteLine(LogHeader);
            // These lines go through DoLog regardless of the switch level, so each new file starts
            // with them.
            DoLog(string.Format("New log file started for: {0}", Environment.CommandLine), TraceEventType.Information);
            DoLog(string.Format("OS: {0} ({1})", Environment.OSVersion.VersionString, Environment.OSVersion.Version), TraceEventType.Information);
            DoLog(string.Format("Running on interactive session: {0}", SystemInformation.UserInteractive), TraceEventType.Information);

        }


        /// <summary>
        /// Delete old log files, to maintain maximum log size and maximum log age 
        /// according to configuration
        /// </summary>
        private void PurgeOldLogFiles()
        {
            try
            {
                // Only files with this listener's extension in this folder are counted, so files
                // of the other format and subfolders are ignored.
                DirectoryInfo logDirectory = new DirectoryInfo(LogFilesPath);

                // Get all log files from the directory
                FileInfo[] logFiles = logDirectory.GetFiles(string.Format("*.{0}", LogFileExtension), SearchOption.TopDirectoryOnly);

                // Sort log files from newest to oldest
                var sortedFiles = logFiles.OrderByDescending(f => f.LastWriteTime);

                // Iterate through sorted log files, counting folder size and throwing away the 
                // oldest ones (files that exceed folder capacity or too old)

                long folderSize = 0;
                // Once one file breaks a limit, that file and every older one are deleted.
                bool deleteRestOfFiles = false;
                foreach (FileInfo file in sortedFiles)
                {
                    // If previous file has exceeded folder capacity of too old, all remaining files are deleted
                    if (!deleteRestOfFiles)
                    {
                        // Sizes add up from newest to oldest, so the newest files are the ones
                        // kept.
                        folderSize += file.Length;

                        DateTime lastWriteTime = file.LastWriteTime;
                        TimeSpan fileAge = new TimeSpan(DateTime.Now.Ticks - lastWriteTime.Ticks);

                        // Example: with a 1000000000 limit and files of 600000000 bytes each, the
                        // second newest pushes the total to 1200000000, so it and all older files
                        // go.
                        deleteRestOfFiles = (folderSize > _maxLogFolderSize || fileAge.TotalDays > _maxLogDays);
                    }

                    if (deleteRestOfFiles)
                        File.Delete(file.FullName);
                }
            }
            catch (Exception ex)
            {
                // Goes through this listener's WriteLine, so the failure is recorded only at
                // Verbose level.
                WriteLine(string.Format("PurgeOldLogFiles failed: {0}", ex));
            }
        }
        
        /// <summary>
        /// Checked after the message is written, so a file can run past the limit by its last
        /// message.
        /// </summary>
        private void VerifyLogFileSize(string message)
        {
            _logFileSize += message.Length;
            // Starting the new file writes its own intro lines through DoLog, which call back here
            // with the counter already reset.
            if (_logFileSize > LogFilesSizeLimit)
                // Log file is over 1 MB, start new log file
                // This will also reset log count
                CreateNewLogFile();
        }

        protected virtual string LogFileExtension
        {
            get { return "log"; }
        }
        
        protected virtual string LogHeader
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Error gets the "ERROR:" prefix but Critical does not; time uses the current culture's
        /// default format.
        /// </summary>
        protected virtual string GetFormattedStinrg(string message, TraceEventType eventType, string activityName)
        {
            string errorPrefix = string.Empty;
            
            if (eventType == TraceEventType.Error)
                errorPrefix = LogErrorPrefix;

            return string.Format("{0} [{1}] [{2}] {3}",
                                                errorPrefix,
                                                DateTime.Now,
                                                activityName,
                                                message);
        }

        /// <summary>
        /// Reads and writes the switch, which must already exist; the constructor creates it before
        /// any configuration is read.
        /// </summary>
        internal TraceLevel LogLevel
        {
            get
            {
                return _logLevelSwitch.Level;
            }
            // A file is started only when moving from Off to an active level; changing between
            // active levels keeps the current file.
            set
            {
                // Logging is turned on, start a log file
                if (value != TraceLevel.Off && _logLevelSwitch.Level == TraceLevel.Off)
                    CreateNewLogFile();
                _logLevelSwitch.Level = value;
            }
        }

        #region Constructor
        
        /// <summary>
        /// The switch must be created before configuration is read, because reading configuration
        /// assigns LogLevel.
        /// </summary>
        public LogListener()
            : base()
        {
            // Default the log lvel to error
            _logLevelSwitch = new TraceSwitch("ExecutionAgentLoggerSwitch", "Switch log level", "Error");

            InitializeLogConfiguration();

            //if the log level is not off, start the log file
            if (_logLevelSwitch.Level != TraceLevel.Off) // not off = error or verbose
                CreateNewLogFile();
        }

        #endregion

        #region TraceListener methods overriding

        /// <summary>
        /// Writes trace information, a data object and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the TraceEventType values specifying the type of event that has caused the trace.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="data">The trace data to emit.</param>
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, object data)
        {
            base.TraceData(eventCache, source, eventType, id, data);
        }


        /// <summary>
        /// Writes trace information, an array of data objects and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the TraceEventType values specifying the type of event that has caused the trace.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="data">An array of objects containing trace data to emit.</param>
        public override void TraceData(TraceEventCache eventCache, string source, TraceEventType eventType, int id, params object[] data)
        {
            base.TraceData(eventCache, source, eventType, id, data);
        }

        /// <summary>
        /// Writes trace and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the TraceEventType values specifying the type of event that has caused the trace.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id)
        {
            base.TraceEvent(eventCache, source, eventType, id);
        }

        /// <summary>
        /// Writes trace information, a formatted array of objects and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the TraceEventType values specifying the type of event that has caused the trace.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="format">A format string that contains zero or more format items, which correspond to objects in the args array.</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            // Higher levels log more, so Verbose lets every type through and Error only errors and
            // critical events.
            if (_logLevelSwitch.Level >= Level(eventType))
            {
                // With no args the format is still passed through string.Format, so literal braces
                // in it throw.
                string message = string.Format(format, args);
                DoLog(message, eventType);
            }
        }
        /// <summary>
        ///Writes trace information, a message, and event information to the listener specific output.
        /// </summary>
        /// <param name="eventCache">A TraceEventCache object that contains the current process ID, thread ID, and stack trace information.</param>
        /// <param name="source">A name used to identify the output, typically the name of the application that generated the trace event.</param>
        /// <param name="eventType">One of the TraceEventType values specifying the type of event that has caused the trace.</param>
        /// <param name="id">A numeric identifier for the event.</param>
        /// <param name="message">A message to write.</param>
        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (_logLevelSwitch.Level >= Level(eventType))
            {
                DoLog(message, eventType);
            }
        }

        /// <summary>
        /// Writes, counts toward the size limit, then raises the event with the unformatted
        /// message.
        /// </summary>
        private void DoLog(string message, TraceEventType eventType)
        {
            string formattedMessage = GetFormattedStinrg(message, eventType, TraceActivity);
            base.WriteLine(formattedMessage);
            VerifyLogFileSize(formattedMessage);

            // Raised even while the listener is writing its own startup lines.
            ExecutionAgentLoggerImpl.RaiseLogEvent(message);
        }

        /// <summary>
        /// Empty when no logger has been started yet.
        /// </summary>
        private string TraceActivity
        {
            get
            {
                if (LoggerProvider.Logger != null)
                    return LoggerProvider.Logger.ActivityNameForCurrentThread;
                return "";
            }
        }

        /// <summary>
        /// Writes a message to the log file, if tracing is enabled for the log level with which the listener was configured
        /// Trace message should be used only for debugging purposes during development and should NEVER be used as is, after production, in the code.
        /// </summary>
        /// <param name="message">Message to be written to the log file</param>
        public override void WriteLine(string message) 
        {
            // Plain Trace.WriteLine output is kept only at Verbose.
            if (_logLevelSwitch.Level == TraceLevel.Verbose)
                DoLog(message, TraceEventType.Verbose);
        }

        #endregion
    }
}
