using System;
using System.Diagnostics;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    /// <summary>
    /// Logger interface handed out by LoggerProvider.Logger to the client code.
    /// </summary>
    public interface IExecutionAgentLogger
    {
        /// <summary>
        /// Both the level and the log event are available to subscribers through this interface.
        /// </summary>
        TraceLevel LogLevel { get; set; }

		/// <summary>
        /// This event is fired when a log message is written to the log, by SSE client
        /// </summary>
        event EventHandler<LogEventArgs> LogEvent;

        void EnterFunction(string ownerName);
        void EnterFunction(string ownerName, string message, params object[] parameters);
        void ExitFunction(string ownerName);
        void Entry(string ownerName, string message);
        void Entry(string ownerName, string message, params object[] parameters);
        void Exit(string ownerName, string message);

        void TraceInformation(string ownerName, string format, params object[] args);
        void TraceInformation(string ownerName, string format);
        void TraceInformation(string format, params object[] args);
        void TraceInformation(string format);

        /// <summary>
        /// Mark current point in log, that starts a function in the currnet activity
        /// </summary>
        void EnterFunction();
        /// <summary>
        /// Written into each log line as the activity column; the listener reads it on the thread
        /// doing the logging.
        /// </summary>
        string ActivityNameForCurrentThread { get; set; }
        /// <summary>
        /// Mark current point in log, that starts a function in the currnet activity with a message
        /// </summary>
        /// <param name="message">Message, printed as is</param>
        void EnterFunction(string message, params object[] parameters);
        /// <summary>
        /// Mark current point in log, that exits a function in the currnet activity
        /// </summary>
        void ExitFunction();
        /// <summary>
        /// Mark current point in log, as an entry in the current activity with apssed message
        /// </summary>
        /// <param name="message">Message, printed as is</param>
        void Entry(string message);
        /// <summary>
        /// Mark current point in log, as an entry in the current activity with a formatted message message.
        /// The message is formatted using format and parameters pattern, see string.Format format for more.
        /// i.e. log.Entry("The cat ate {0} food units.",5);
        /// </summary>
        /// <param name="message">Message is the format</param>
        void Entry(string message, params object[] parameters);
        /// <summary>
        /// Mark current point in log as exit fromt the current activity with the passed message
        /// </summary>
        /// <param name="message">Message, printed as is</param>
        void Exit(string message);
        /// <summary>
        /// Raw message lines; the context overload adds a context string alongside the message.
        /// </summary>
        void WriteLine(string message);
        void WriteLine(string context, string message); 


    }
}
