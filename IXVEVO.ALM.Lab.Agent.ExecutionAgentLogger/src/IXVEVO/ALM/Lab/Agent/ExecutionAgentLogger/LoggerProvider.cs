using System.Diagnostics;
using Dorvevia.VersionInfo;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    /// <summary>
    /// Provides static access to custom log listeners.
    /// The listeners themselves provide log files interface, loggers provide 
    /// activity/events interface, providing access to the data via events and live data.
    /// </summary>
    public static class LoggerProvider
    {
        /// <summary>
        /// Created once and kept for the life of the process; null until StartListener runs.
        /// </summary>
        static IExecutionAgentLogger _executionAgentLogger;

        /// <summary>
        /// Start the log listener. Once the listener is created, it will listen to
        /// Trace messages written to the trace listener, and write them to the log file 
        /// according the predefined parameters.
        /// Also, once started, the ExecutionAgentLogger is available, using the Logger property
        /// </summary>
        public static void StartListener()
        {
            // Repeated calls keep the first instance, so only one logger ever exists. The check is
            // not locked, so concurrent first calls can each create one.
            if (_executionAgentLogger == null)
                _executionAgentLogger = new ExecutionAgentLoggerImpl();
        }

        /// <summary>
        /// Provide access to ExecutionAgentLogger which is the interface of the logger to SSE client
        /// </summary>
        public static IExecutionAgentLogger Logger
        {
            get
            {
                // Null before StartListener has been called; callers such as TraceActivity must
                // check for that.
                return _executionAgentLogger;
            }
        }
    }
}
