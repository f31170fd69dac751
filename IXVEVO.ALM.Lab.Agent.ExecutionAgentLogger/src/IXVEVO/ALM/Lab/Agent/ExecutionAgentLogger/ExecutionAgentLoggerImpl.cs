using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Security;
using System.Security.Permissions;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    /// <summary>
    /// Writes entry, exit, information and plain lines to Trace through an HTML listener. Entry and
    /// exit lines written through EnterFunction, Entry and ExitFunction mostly need the Verbose
    /// level. Each public method resolves its caller from the stack, so every public method must
    /// call the name helpers directly.
    /// </summary>
    internal class ExecutionAgentLoggerImpl : IExecutionAgentLogger, IDisposable
    {
        private StackFrame LastStackFrame
        {
            get
            {
                var stackTrace = new StackTrace(false);
                // Frame 0 is this getter, 1 is GetCallerName or GetCallingFunctionName, 2 is the
                // public logging method and 3 is that method's caller. For example, Foo.Bar calls
                // EnterFunction, which calls GetCallerName, which reads this property, so frame 3
                // is Bar. The depth holds only if the helpers read this property directly and are
                // themselves called directly from a public logging method. Adding a wrapper level
                // shifts every name that gets logged.
                return stackTrace.GetFrame(3);
            }
        }


        /// <summary>
        /// Static, so subscribers added through any instance's LogEvent share one list, and
        /// RaiseLogEvent reaches all of them with a null sender.
        /// </summary>
        private static EventHandler<LogEventArgs> _logEvent;
        private HtmlWritterLogListener _tracer;
        private bool _disposed;
        private IDictionary<Guid, string> _activityNames;

        /// <summary>
        /// One value per thread, shared by all instances. Each thread starts with null until it
        /// sets its own value.
        /// </summary>
        [ThreadStatic] static string _threadName;

        public ExecutionAgentLoggerImpl()
        {
            try
            {
                _tracer = new HtmlWritterLogListener();
                // Debug.Listeners and Trace.Listeners are the same collection, so clearing it also
                // drops the default listener for every Trace call in the process. After this, the
                // HTML listener is the only output. If the listener constructor throws, the
                // collection is left untouched and _tracer stays null.
                Debug.Listeners.Clear();
                Debug.Listeners.Add(_tracer);
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("Cannot initialize logger: {0}", e));
            }
        }

        private string GetCallingFunctionName()
        {
            // here the stackFrame is always 1 level higher as this function is called everytime by Entering and Exiting functions
            try
            {
                // Any failure to resolve the frame yields the placeholder, so logging never throws
                // from here.
                var callingFunction = LastStackFrame.GetMethod();
                return callingFunction.Name;
            }
            catch
            {
                return "<UnknownMethod>";
            }
        }
        private string GetCallerName()
        {
            try
            {
                var callingFunction = LastStackFrame.GetMethod();
                // GetFrame returns null when the stack is shorter than four frames, and
                // DeclaringType can be null. Either case throws here and falls back to the
                // placeholder. The success form is "[Type]--", so "[Run]" + "[Foo]--" + " Entering
                // - Bar" gives "[Run][Foo]-- Entering - Bar".
                return string.Format("[{0}]--", callingFunction.DeclaringType.Name);
            }
            catch
            {
                return "<UnknownType>";
            }
        }

        private IDictionary<Guid, string> ActivityNames
        {
            get
            {
                if (_activityNames == null)
                {
                    _activityNames = new Dictionary<Guid, string>();
                }
                return _activityNames;
            }
        }

        internal static void RaiseLogEvent(string logMessage)
        {
            if (_logEvent != null)
            {
                var args = new LogEventArgs(logMessage);
                _logEvent(null, args);
            }
        }

        #region IExecutionAgentLogger Members

        public TraceLevel LogLevel
        {
            get
            {
                // Without a listener the level reads as Off and assignments are ignored. This
                // keeps every Verbose-gated method silent.
                if (_tracer == null)
                {
                    return TraceLevel.Off;
                }

                return _tracer.LogLevel;

            }
            set
            {
                if (_tracer != null)
                {
                    _tracer.LogLevel = value;
                }

            }
        }


        public string ActivityNameForCurrentThread
        {
            get
            {
                // Unset or empty thread names are always reported as an empty string, never null.
                if (string.IsNullOrEmpty(_threadName))
                    return ("");
                else
                    return (_threadName);
            }
            set
            {

                _threadName = value;
            }
        }

        public void EnterFunction(string context)
        {
            // Only this overload has no try block, so a failure in the listener's write reaches
            // the caller.
            if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                Trace.WriteLine(string.Format("[{0}]{1} Entering - {2}", context, GetCallerName(), GetCallingFunctionName()));
        }

        public void EnterFunction(string ownerName, string message, params object[] parameters)
        {
            try
            {
                // A null message or a placeholder index beyond the supplied parameters makes
                // string.Format throw. The catch turns that into a warning instead of a failure in
                // the caller.
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                    Trace.WriteLine(string.Format("[{0}]{1} Entering - {2}", ownerName, GetCallerName(), string.Format(message, parameters)));
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 1", ex);
            }
        }

        /// <summary>
        /// Special log entry that specifies the function the that is entered. 
        /// It basically specifies the function name calling the method in which this function is used.
        /// Note that this log entry is done only is the log level is set to Verbose 
        /// </summary>
        public void EnterFunction()
        {
            try
            {
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                {
                    Trace.WriteLine(string.Format("{0} Entering - {1}", GetCallerName(), GetCallingFunctionName()));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 2", ex);
            }
        }

        /// <summary>
        /// Special log entry that specifies the function the that is entered. 
        /// It basically specifies the function name calling the method in which this function is used.
        /// </summary>
        /// <param name="message">Message to be logged</param>
        /// <param name="parameters">Parameters if any to be formatted in the Message</param>
        public void EnterFunction(string message, params object[] parameters)
        {
            try
            {
                // Unlike the other EnterFunction overloads, this one is not gated on Verbose and
                // writes at every level.
                Trace.WriteLine(string.Format("{0} Entering - {1}", GetCallerName(), string.Format(message, parameters)));
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log (EnterFunction)", ex);
            }
        }

        /// <summary>
        /// Log entry specifying the sequence of events when the method exits.
        /// </summary>
        /// <param name="message">Message to be logged</param>
        public void Exit(string context, string message)
        {
            try
            {
                Trace.WriteLine(string.Format("[{0}]{1} Exit - {2}", context, GetCallerName(), message));
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 4", ex);
            }
        }
        public void Exit(string message)
        {
            try
            {
                Trace.WriteLine(string.Format("{0} Exit - {1}", GetCallerName(), message));
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 5", ex);
            }
        }

        /// <summary>
        /// Logs the provided information.
        /// </summary>
        /// <param name="format">The message to log.</param>
        /// <param name="args">Arguments used while formatting the message.</param>
        public void TraceInformation(string format, params object[] args)
        {
            try
            {
                // The caller name is prepended to the format string before formatting, so args
                // still bind to the caller's own placeholders.
                Trace.TraceInformation(GetCallerName() + format, args);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log (TraceInformation)", ex);
            }
        }

        /// <summary>
        /// Logs the provided information.
        /// </summary>
        /// <param name="format">The message to log.</param>
        public void TraceInformation(string format)
        {
            try
            {
                // Without args the text is written as is, so braces in it are not treated as
                // placeholders.
                Trace.TraceInformation(GetCallerName() + format);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 7", ex);
            }
        }
        /// <summary>
        /// Logs the provided information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="format">The message to log.</param>
        /// <param name="args">Arguments used while formatting the message.</param>
        public void TraceInformation(string context, string format, params object[] args)
        {
            try
            {
                // The context becomes part of the format string. Braces in context are parsed as
                // placeholders and can make formatting throw, which ends in the warning below.
                Trace.TraceInformation("[" + context+"]" + GetCallerName() + format, args);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 8", ex);
            }
        }

        /// <summary>
        /// Logs the provided information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="format">The message to log.</param>
        public void TraceInformation(string context, string format)
        {
            try
            {
                Trace.TraceInformation("[" + context + "]" + GetCallerName() + format);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 9", ex);
            }
        }

        /// <summary>
        /// Writes the provided information.
        /// </summary>
        /// <param name="message">The message to log.</param>
        public void WriteLine(string message)
        {
            try
            {
                Trace.WriteLine(GetCallerName() + message);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 10", ex);
            }
        }

        /// <summary>
        /// Writes the provided information.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message">The message to log.</param>
        public void WriteLine(string context, string message)
        {
            try
            {
                Trace.WriteLine("[" + context + "]" + GetCallerName() + message);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 11", ex);
            }
        }

        /// <summary>
        /// Log entry specifying the sequence of events when the method is entered. Note that this log entry is done
        /// only is the log level is set to Verbose 
        /// </summary>
        /// <param name="message">Message to be logged</param>
        public void Entry(string message)
        {
            try
            {
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                {
                    Trace.WriteLine(string.Format("{0} Entry - {1}", GetCallerName(), message));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 12", ex);
            }
        }

        /// <summary>
        /// Log entry specifying the sequence of events when the method is entered. Note that this log entry is done
        /// only is the log level is set to Verbose 
        /// </summary>
        /// <param name="message">Message to be logged</param>
        /// <param name="parameters">Parameters if any to be formatted in the Message</param>
        public void Entry(string message, params object[] parameters)
        {
            try
            {
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                {
                    Trace.WriteLine(string.Format("{0} Entry - {1}", GetCallerName(), string.Format(message, parameters)));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 13", ex);
            }
        }

        /// <summary>
        /// Log entry specifying the sequence of events when the method is entered. Note that this log entry is done
        /// only is the log level is set to Verbose 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message">Message to be logged</param>
        public void Entry(string context, string message)
        {
            try
            {
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                {
                    Trace.WriteLine(string.Format("[{0}]{1} Entry - {2}", context, GetCallerName(), message));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 14", ex);
            }
        }

        /// <summary>
        /// Log entry specifying the sequence of events when the method is entered. Note that this log entry is done
        /// only is the log level is set to Verbose 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="message">Message to be logged</param>
        /// <param name="parameters">Parameters if any to be formatted in the Message</param>
        public void Entry(string context, string message, params object[] parameters)
        {
            try
            {
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                {
                    Trace.WriteLine(string.Format("[{0}]{1} Entry - {2}", context, GetCallerName(), string.Format(message, parameters)));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 15", ex);
            }
        }

        /// <summary>
        /// Special log entry that specifies the function the that is exiting. 
        /// It basically specifies the function name calling the method in which this function is used.
        /// Note that this log entry is done only is the log level is set to Verbose 
        /// </summary>
        public void ExitFunction(string context)
        {
            try
            {
                // GetCallingFunctionName is called from this method itself, which keeps frame 3 on
                // the method being exited.
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                {
                    Trace.WriteLine(string.Format("[{0}]{1} Exiting - {2}", context, GetCallerName(), GetCallingFunctionName()));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 16", ex);
            }
        }

        /// <summary>
        /// Special log entry that specifies the function the that is exiting. 
        /// It basically specifies the function name calling the method in which this function is used.
        /// Note that this log entry is done only is the log level is set to Verbose 
        /// </summary>
        public void ExitFunction()
        {
            try
            {
                if (_tracer != null && _tracer.LogLevel == TraceLevel.Verbose)
                {
                    Trace.WriteLine(string.Format("{0} Exiting - {1}", GetCallerName(), GetCallingFunctionName()));
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Error in writing to log 17", ex);
            }
        }


        public event EventHandler<LogEventArgs> LogEvent
        {
            add { _logEvent += value; }
            remove { _logEvent -= value; }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposes the <see cref="ExecutionAgentLoggerImpl"/>.
        /// </summary>
        public void Dispose()
        {
            // Disposes the listener and marks the object disposed, so later calls to Dispose do
            // nothing.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">True to release managed objects, False otherwise.</param>
        protected void Dispose(bool disposing)
        {
            // A repeated Dispose is a no-op. With disposing false only the flag is set, since the
            // listener is the only resource held.
            if (!_disposed)
            {
                if (disposing && _tracer != null)
                {
                    _tracer.Dispose();
                }

                _disposed = true;
            }
        }

        #endregion
    }
}
