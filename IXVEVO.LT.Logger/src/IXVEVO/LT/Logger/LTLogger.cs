/*
 * Wraps one shared log4net hierarchy behind ILTLogger instances and can buffer low-level events so
 * they are replayed with later errors. GetLogger configures the hierarchy once, loading a
 * configurator type named in Settings. The configurator fills the static context-provider list and
 * event queue, and if anything fails the code falls back to log4net's basic configuration. Each
 * LTLoggerImpl wraps one log4net logger and copies provider values into MDC before logging. When a
 * queue exists and DEBUG is off, lower-level calls are queued instead of dropped, and Error or
 * Fatal put the queued text in front of their message. A reconfiguration event from the
 * configurator replaces the providers and queue under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Reflection;
using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;
using System.Text;
using System.Diagnostics;
using log4net.Util;
using log4net.Filter;
using IXVEVO.LT.Logger.Properties;

namespace IXVEVO.LT.Logger
{    
    public sealed class LTLogger  
    {
        /// <summary>
        /// Set once configuration has been attempted, whether or not it succeeded; GetLogger tests
        /// it outside the lock and again inside it.
        /// </summary>
        private static bool _isConfigured = false;
        /// <summary>
        /// Text written in place of null parameter values and null return values in DEBUG output.
        /// </summary>
        private const string NULL = "null";

        /// <summary>
        /// Filled by the configurator through an out or ref argument; when it is null,
        /// AddContextInformation only clears MDC and keeps the NDC.
        /// </summary>
        private static List<IContextProvider> _contextProvider;

        /// <summary>
        /// A non-null queue turns on buffering: IsDebugEnabled, IsInfoEnabled and IsWarnEnabled
        /// then return true even when the level is off, and messages below the active level are
        /// queued for later Error or Fatal calls.
        /// </summary>
        private static LimitedQueue<LoggingEvent> _debugAdditionalInformation = null;

        // don't resend this exception, just log it once and then stop logging
        private static bool _debugAdditionalInformationErrorAlreadyLogged = false;

        /// <summary>
        /// Kept so the reconfiguration handler can call back into the configurator.
        /// </summary>
        private static ILTLoggerConfigurator _currentConfigurator;

        /// <summary>
        /// Guards one-time configuration and reconfiguration of the static fields; GetLogger(Type)
        /// takes it and then calls GetLogger(string), which takes it again, and this works because
        /// C# locks are reentrant.
        /// </summary>
        private static readonly object _locker = new object();

        /// <summary>
        /// log4net's default repository cast to Hierarchy; every logger handed out comes from it.
        /// </summary>
        private static readonly Hierarchy _loggerHierarchy = (Hierarchy)LogManager.GetRepository();

        /// <summary>
        /// Runs the same one-time configuration as GetLogger before returning the hierarchy, so the
        /// caller does not get it unconfigured.
        /// </summary>
        [Obsolete("Do not use this function if using the LTLogger")]
        public static Hierarchy GetHierarchy()
        {
            if (!_isConfigured)
            {
                GetLogger("IXVEVO.LT.Logger");
            }
            return _loggerHierarchy;
        }
        
        /// <summary>
        /// Wraps one log4net ILogger; level checks, queueing and MDC updates all use LTLogger's
        /// static fields, so every instance shares one queue and one provider list.
        /// </summary>
        private class LTLoggerImpl : ILTLogger
        {
            private ILogger logger;

            /// <summary>
            /// Builds one line from the reflected parameter names and the values passed in: Foo(int
            /// a, string b) called with (1, null) gives '[ Method parameters ] a=1, b=null'. With
            /// fewer values than parameters, the first name without a value ends the line, as in
            /// 'a=1, b='; extra values are ignored. The line goes through Debug, so it is either
            /// logged or queued.
            /// </summary>
            public void DebugMethodParameters(MethodBase methodToDebug, params Object[] parameters)
            {
                // IsDebugEnabled is also true when only buffering is on, so the work is skipped
                // only when the line would go nowhere.
                if (!IsDebugEnabled()) return;

                StringBuilder sb = new StringBuilder();
                sb.Append("[ Method parameters ] ");

                ParameterInfo[] paramInfo = methodToDebug.GetParameters();
                for (int i = 0; i < paramInfo.Length; i++)
                {
                    if (i > 0) sb.Append(", ");
                    sb.Append(paramInfo[i].Name + "=");

                    if (parameters.Length <= i)
                    {
                        break;
                    }

                    sb.Append(parameters[i] == null ? NULL : parameters[i].ToString()); // call ToString to support any object type
                }

                Debug(sb.ToString());
            }

            /// <summary>
            /// Builds a LoggingEvent for the queue after refreshing MDC; it returns null once the
            /// stop flag is set or when building fails, and callers hand that null to Enqueue
            /// unchanged.
            /// </summary>
            private LoggingEvent PrepareMessageForEnqueing(String message, Level level, Exception e)
            {
                // check for stop logging flag
                try
                {
                    if (_debugAdditionalInformationErrorAlreadyLogged) return null;

                    AddContextInformation();
                    return new LoggingEvent(LoggerType, logger.Repository, logger.Name, level, message, e);
                }
                catch (Exception ex)
                {
                    // The stop flag is passed by reference; once it is true, the check above makes
                    // every later call return null.
                    LoggerUtils.WriteErrorToEventLog("Failed Adding additional debugger parameters", ex, ref _debugAdditionalInformationErrorAlreadyLogged);
                    return null;
                }
            }

            /// <summary>
            /// Copies each provider's key and value into log4net's MDC before an event is logged or
            /// built.
            /// </summary>
            private void AddContextInformation()
            {
                // remove all the old Logger Information; log4net keeps the NDC (the use case) among the
                // same thread properties, so it is put back after the clear.
                if (_contextProvider == null)
                {
                    object useCase = ThreadContext.Properties["NDC"];
                    MDC.Clear();
                    ThreadContext.Properties["NDC"] = useCase;
                    return;
                }

                // When providers exist MDC is not cleared, so keys set elsewhere stay next to the
                // provider keys.
                foreach (var provider in _contextProvider)
                {
                    // A provider that throws is skipped, and the remaining providers are still
                    // applied.
                    try
                    {
                        var key = provider.ContextKey;
                        var value = provider.ContextValue;

                        // A null or empty value is stored as an empty string, so the key is
                        // present even when it has no value.
                        if (!String.IsNullOrEmpty(value))
                        {
                            MDC.Set(key, value);
                        }
                        else
                        {
                            MDC.Set(key,String.Empty);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            /// <summary>
            /// Passed to log4net as the boundary type, so location info points at the code calling
            /// this class rather than at these methods.
            /// </summary>
            private Type LoggerType = typeof(LTLoggerImpl);

            public LTLoggerImpl(ILogger inLogger)
            {
                logger = inLogger;
            }

            #region LOGGER LEVEL CONDITIONS
            /// <summary>
            /// True only when the log4net level allows DEBUG, without regard to the queue; the
            /// logging methods use it to choose between writing and queueing.
            /// </summary>
            internal bool IsDebugLevelEnabled()
            {
                return logger.IsEnabledFor(Level.Debug);
            }

            /// <summary>
            /// Example: with the level set to ERROR and a queue configured, this returns true while
            /// IsDebugLevelEnabled returns false.
            /// </summary>
            public bool IsDebugEnabled()
            {
                return (logger.IsEnabledFor(Level.Debug) || _debugAdditionalInformation != null);
            }
            public bool IsErrorEnabled()
            {
                return logger.IsEnabledFor(Level.Error);
            }
            public bool IsFatalEnabled()
            {
                return logger.IsEnabledFor(Level.Fatal);
            }
            private bool IsInfoLevelEnabled()
            {
                return (logger.IsEnabledFor(Level.Info));
            }
            public bool IsInfoEnabled()
            {
                return (logger.IsEnabledFor(Level.Info) || _debugAdditionalInformation != null);
            }
            private bool IsWarnLevelEnabled()
            {
                return (logger.IsEnabledFor(Level.Warn));
            }
            public bool IsWarnEnabled()
            {
                return (logger.IsEnabledFor(Level.Warn) || _debugAdditionalInformation != null);
            }

            private bool ShouldEnqueItems()
            {
                // here we want to queue all debug messages if and only if, we are not in 
                // Debug mode.  If we are in Debug mode, the additional debug information will
                // be added automatically and we dont need the queue at all.
                //
                // In cases which we are not in debug mode, we want to queue the messages for 
                // retrival only when we hit Error or higher levels.
                return (_debugAdditionalInformation != null && !IsDebugLevelEnabled());
            }
            #endregion

            #region DEBUG
            /// <summary>
            /// The delegate runs only when its message would be logged or queued, so costly text is
            /// built only in that case.
            /// </summary>
            public void Debug(LoggingFunc<Object> delegateThatReturnsObject)
            {
                if (IsDebugEnabled())
                {
                    Debug(delegateThatReturnsObject());
                }
            }

            public void Debug(LoggingFunc<Object> delegateThatReturnsObject, Exception e)
            {
                if (IsDebugEnabled())
                {
                    Debug(delegateThatReturnsObject(), e);
                }
            }


            /// <summary>
            /// Logs directly when DEBUG is on; otherwise, if a queue exists, stores the message as
            /// a string, and '{0}' formatting turns null into an empty string.
            /// </summary>
            public void Debug(Object message)
            {
                if (IsDebugLevelEnabled())
                {
                    AddContextInformation();
                    logger.Log(this.LoggerType, Level.Debug, message, null);
                }
                else if (_debugAdditionalInformation != null)
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Debug, null));
                }
            }
            public void Debug(Object message, Exception e)
            {
                if (IsDebugLevelEnabled())
                {
                    AddContextInformation();
                    logger.Log(this.LoggerType, Level.Debug, message, e);
                }
                else if (_debugAdditionalInformation != null)
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Debug, e));
                }
            }
            public void DebugEx(String msgFormat, params Object[] parameters)
            {
                if (IsDebugLevelEnabled())
                {
                    // The capacity is only a sizing guess: the format length plus 8 per argument,
                    // so 'x={0}' with one argument starts at 13.
                    StringBuilder sb = new StringBuilder(msgFormat.Length + parameters.Length * 8);
                    // A null provider formats with the current culture; a format error here is
                    // thrown before the try and reaches the caller.
                    sb.AppendFormat(null, msgFormat, parameters);
                    try
                    {

                        logger.Log(this.LoggerType, Level.Debug, sb.ToString(), null);
                    }
                    catch (Exception e)
                    {
                        logger.Log(this.LoggerType, Level.Error, "Failed to log message: " + msgFormat, e);
                    }
                }
                else
                {
                    // here we want the opposite, we just have 
                    // to queue the messages, for it might be needed later
                    try
                    {
                        if (_debugAdditionalInformation != null)
                        {
                            // Formats at once so the queue holds final text; a FormatException is
                            // caught below and reported at ERROR with the raw format string.
                            _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format(msgFormat, parameters), Level.Debug, null));
                        }
                    }
                    catch (Exception e)
                    {
                        logger.Log(this.LoggerType, Level.Error, string.Format("STRING FORMAT FAILED FOR MESSAGE FORMAT: {0}", msgFormat), e);
                    }
                }
            }

            #endregion

            #region ERROR
            /// <summary>
            /// With buffering on and DEBUG off, the queued text, a newline and the message go out
            /// as one ERROR line; otherwise the message is logged as it is.
            /// </summary>
            public void Error(Object message)
            {
                if (IsErrorEnabled())
                {
                    AddContextInformation();

                    // Buffering and DEBUG output never both apply: ShouldEnqueItems is false when
                    // DEBUG is on, because those messages were already written.
                    if (ShouldEnqueItems())
                    {
                        // append the queue to the message
                        StringBuilder sb = _debugAdditionalInformation.GetFormattedStringAndClear();
                        sb.Append(Environment.NewLine);
                        sb.Append(message);

                        logger.Log(this.LoggerType, Level.Error, sb.ToString(), null);
                        sb = null;
                    }
                    else
                    {
                        logger.Log(this.LoggerType, Level.Error, message, null);
                    }
                }
                else if (ShouldEnqueItems())
                {
                    // Reached when ERROR itself is filtered out, so the message is kept in the
                    // queue instead of being dropped.
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Error, null));
                }
            }

            /// <summary>
            /// Same flow as Error(Object), with the exception carried into the combined line or the
            /// queued event.
            /// </summary>
            public void Error(Object message, Exception e)
            {
                if (IsErrorEnabled())
                {
                    AddContextInformation();
                    if (ShouldEnqueItems())
                    {
                        // append the queue to the message
                        StringBuilder sb = _debugAdditionalInformation.GetFormattedStringAndClear();
                        sb.Append(Environment.NewLine);
                        sb.Append(message);

                        logger.Log(this.LoggerType, Level.Error, sb.ToString(), e);
                        sb = null;
                    }
                    else
                    {
                        logger.Log(this.LoggerType, Level.Error, message, e);
                    }
                }
                else if (ShouldEnqueItems())
                {
                    // if we are not in debug mode, push the message to the queue
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Error, e));
                }
            }

            /// <summary>
            /// Queued text is put in front of the formatted message with no separator between them.
            /// </summary>
            public void ErrorEx(String msgFormat, params Object[] parameters)
            {
                if (IsErrorEnabled())
                {
                    StringBuilder qString = null;

                    if (ShouldEnqueItems())
                    {
                        qString = _debugAdditionalInformation.GetFormattedStringAndClear();
                    }

                    StringBuilder message = new StringBuilder(msgFormat.Length + parameters.Length * 8);
                    if (qString != null)
                    {
                        message.Append(qString.ToString());
                    }

                    message.AppendFormat(null, msgFormat, parameters);
                    try
                    {

                        logger.Log(this.LoggerType, Level.Error, message.ToString(), null);
                    }
                    catch (Exception e)
                    {
                        logger.Log(this.LoggerType, Level.Error, "Failed to log message: " + msgFormat, e);
                    }
                }
                else if (ShouldEnqueItems())
                {
                    // here we want the opposite, we just have 
                    // to queue the messages, for it might be needed later
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format(msgFormat, parameters), Level.Error, null));

                }
            }
            #endregion

            #region FATAL
            /// <summary>
            /// Same as Error, but without a newline, so the queued text runs straight into the
            /// message.
            /// </summary>
            public void Fatal(Object message)
            {
                if (IsFatalEnabled())
                {
                    AddContextInformation();

                    if (ShouldEnqueItems())
                    {
                        // append the queue to the message
                        StringBuilder sb = _debugAdditionalInformation.GetFormattedStringAndClear();
                        sb.Append(message);

                        logger.Log(this.LoggerType, Level.Fatal, sb.ToString(), null);
                    }
                    else
                    {
                        logger.Log(this.LoggerType, Level.Fatal, message, null);
                    }
                }
                else if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Fatal, null));
                }

            }
            /// <summary>
            /// Same as Fatal(Object), with the exception carried into the combined line or the
            /// queued event.
            /// </summary>
            public void Fatal(Object message, Exception e)
            {
                if (IsFatalEnabled())
                {
                    AddContextInformation();

                    if (ShouldEnqueItems())
                    {
                        // append the queue to the message
                        StringBuilder sb = _debugAdditionalInformation.GetFormattedStringAndClear();
                        sb.Append(message);

                        logger.Log(this.LoggerType, Level.Fatal, sb.ToString(), e);
                    }
                    else
                    {
                        logger.Log(this.LoggerType, Level.Fatal, message, e);
                    }
                }
                else if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Fatal, e));
                }
            }
            #endregion

            #region INFO
            /// <summary>
            /// Queues whenever buffering is on, whatever the INFO level, and then logs if INFO is
            /// enabled; a message can therefore be written now and repeated in a later Error
            /// prefix.
            /// </summary>
            public void Info(Object message)
            {
                if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Info, null));
                }

                if (IsInfoLevelEnabled())
                {
                    AddContextInformation();

                    logger.Log(this.LoggerType, Level.Info, message, null);
                }
            }
            public void Info(Object message, Exception e)
            {
                if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Info, e));
                }

                if (IsInfoLevelEnabled())
                {
                    AddContextInformation();

                    logger.Log(this.LoggerType, Level.Info, message, e);
                }
            }
            #endregion

            #region WARN
            /// <summary>
            /// Queues when buffering is on, then refreshes the context and passes the message to
            /// log4net without a level check of its own.
            /// </summary>
            public void Warn(Object message)
            {
                if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Warn, null));
                }

                AddContextInformation();

                logger.Log(this.LoggerType, Level.Warn, message, null);
            }
            public void Warn(Object message, Exception e)
            {
                if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("{0}", message), Level.Warn, e));
                }

                AddContextInformation();

                logger.Log(this.LoggerType, Level.Warn, message, e);
            }
            #endregion

            #region Entry/Exit

            /// <summary>
            /// At most one of the two branches runs, because ShouldEnqueItems requires DEBUG to be
            /// off; Exit writes the matching '&lt;' line.
            /// </summary>
            public void Entry(string methodName)
            {
                if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("> {0}", methodName), Level.Debug, null));
                }

                if (logger.IsEnabledFor(Level.Debug))
                {
                    AddContextInformation();

                    logger.Log(this.LoggerType, Level.Debug, "> " + methodName, null);
                }
            }

            public void Exit(string methodName)
            {
                if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("< {0}", methodName), Level.Debug, null));
                }

                if (logger.IsEnabledFor(Level.Debug))
                {
                    AddContextInformation();

                    logger.Log(this.LoggerType, Level.Debug, "< " + methodName, null);
                }
            }

            /// <summary>
            /// Null is rendered differently on each path: the queued text uses String.Format and
            /// gives '&lt; Foo return value is ', while the logged text gives '&lt; Foo returned
            /// value: null'; a return value of 42 gives '&lt; Foo returned value: 42'.
            /// </summary>
            public void Exit(string methodName, Object retVal)
            {
                if (ShouldEnqueItems())
                {
                    _debugAdditionalInformation.Enqueue(PrepareMessageForEnqueing(String.Format("< {0} return value is {1}", methodName, retVal), Level.Debug, null));
                }

                if (logger.IsEnabledFor(Level.Debug))
                {
                    AddContextInformation();

                    if (retVal == null)
                        retVal = NULL;

                    logger.Log(this.LoggerType, Level.Debug, "< " + methodName + " returned value: " + retVal, null);
                }
            }
            #endregion

            /// <summary>
            /// Pushes onto log4net's per-thread NDC stack, which AddContextInformation keeps when
            /// it clears MDC; ClearUseCase pops the newest entry, so calls pair up on the same
            /// thread.
            /// </summary>
            public void SetUseCase(string usecase)
            {
                NDC.Push(usecase);
            }

            public void ClearUseCase()
            {
                NDC.Pop();
            }

            /// <summary>
            /// Both obsolete members are empty; SetUseCase and ClearUseCase handle the NDC.
            /// </summary>
            [Obsolete("This method is obsolete, please use the SetUseCase and ClearUseCase methods to operated the NDC context")]
            public void PopIdentifier()
            {
            }
            [Obsolete("This method is obsolete, please use the SetUseCase and ClearUseCase methods to operated the NDC context")]
            public void PushIdentifier(string ident)
            {
            }
        }
        
        // Gets a logger for a given Type.
        // The logger name is the type's full name (namespace and type name).
        public static ILTLogger GetLogger(Type type)
        {
            lock(_locker)
            {
                // Joins the namespace, a dot and Name, or uses Name alone when there is no
                // namespace; a nested type uses only its own Name, so Inner inside N.Outer becomes
                // 'N.Inner'.
                return GetLogger(String.IsNullOrEmpty(type.Namespace) ? type.Name : type.Namespace + "." + type.Name);
            }
        }
        
        /// <summary>
        /// Returns the string form of an AssemblyName that holds the name from Settings and this
        /// assembly's own version, followed by ', ' and the extra text from Settings, so the
        /// configurator is requested at this assembly's version.
        /// </summary>
        public static string GetConfiguratorAssemblyStrongName()
        {
            // load the install default one.
            return 
                new AssemblyName
                {
                    Version = typeof(LTLogger).Assembly.GetName().Version,
                    Name = Settings.Default.ConfiguratorAssembly,
                }
                + ", " + Settings.Default.ConfiguratorAssemblyAdditionalInfo;
        }

        /// <summary>
        /// Double-checked: the outer test skips the lock once configuration is done, and the inner
        /// test stops a second waiting thread from configuring again.
        /// </summary>
        public static ILTLogger GetLogger( string className )
        {
            if (!_isConfigured)
            {
                lock (_locker)
                {
                    if (!_isConfigured)
                    {
                        try
                        {
                            string assemblyStrongName = GetConfiguratorAssemblyStrongName();

                            // Activator creates the named type from that assembly; a load failure,
                            // or a type that is not an ILTLoggerConfigurator, throws into the
                            // catch below.
                            ILTLoggerConfigurator configurator = 
                                (ILTLoggerConfigurator)(Activator.CreateInstance(assemblyStrongName, Settings.Default.ConfiguratorType)
                                .Unwrap());

                            // Fills the static provider list and queue directly through out
                            // arguments.
                            configurator.ConfigureLogger(_loggerHierarchy, out _contextProvider, out _debugAdditionalInformation);

                            // Stored before subscribing, because the handler calls through this
                            // field rather than through its argument.
                            _currentConfigurator = configurator;

                            _currentConfigurator.OnReconfigurationOccured += new ReconfigurationOccured(_currentConfigurator_OnReconfigurationOccured);
                            _isConfigured = true;
                        }
                        catch (Exception)
                        {
                            // Any failure falls back to log4net's basic configuration and still
                            // marks configuration as done, so no later call retries the
                            // configurator.
                            log4net.Config.BasicConfigurator.Configure(_loggerHierarchy);
                            _isConfigured = true;
                        }
                    }
                }
            }

            // Each call returns a new wrapper, while log4net's hierarchy returns the same
            // underlying logger for the same name.
            return new LTLoggerImpl(_loggerHierarchy.GetLogger(className));
        }

        /// <summary>
        /// Lets the configurator replace or null out the provider list and queue; setting the queue
        /// to null ends buffering, and IsDebugEnabled then follows the level alone.
        /// </summary>
        static void _currentConfigurator_OnReconfigurationOccured(ILTLoggerConfigurator configurator)
        {
            lock (_locker)
            {
                _currentConfigurator.ReconfigureAdditionalLoggerInfo(ref _contextProvider, ref _debugAdditionalInformation);
            }
        }
        }
}
