using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Reflection.Emit;
using System.Reflection;
using log4net;
using log4net.Core;
using log4net.Repository.Hierarchy;
using log4net.Appender;

namespace IXVEVO.LT.Logger
{
    /// <summary>
    /// Logging surface handed out by LTLogger.GetLogger. Level checks also count the buffering of
    /// messages for later errors.
    /// </summary>
    public interface ILTLogger
    {
        /// <summary>
        /// Log each method parameter in a single Debug() call
        /// (rather than one debug call for each method parameter).
        /// Use the reflection API to get the method/parameter names.
        /// </summary>
        /// <param name="methodToDebug">The method being called.</param>
        /// <param name="parameters">The method parameter values.</param>
        void DebugMethodParameters(MethodBase methodToDebug, params Object[] parameters);

        /// <summary>
        /// Returns true if DEBUG messages are logged or kept in the
        /// additional information queue.
        /// </summary>
        bool IsDebugEnabled();

        /// <summary>
        /// Returns true if ERROR messages are logged.
        /// </summary>
        bool IsErrorEnabled();

        /// <summary>
        /// Returns true if FATAL messages are logged.
        /// </summary>
        bool IsFatalEnabled();

        /// <summary>
        /// Returns true if INFO messages are logged or kept in the
        /// additional information queue.
        /// </summary>
        bool IsInfoEnabled();

        /// <summary>
        /// Returns true if WARN messages are logged or kept in the
        /// additional information queue.
        /// </summary>
        bool IsWarnEnabled();


        /// <summary>
        /// Issue a Debug log message returned by a delegate
        /// at the DEBUG log level.
        /// </summary>
        /// <param name="delegateThatReturnsObject">Returns the message to log; only called when debug logging is enabled.</param>
        void Debug(LoggingFunc<Object> delegateThatReturnsObject);
        /// <summary>
        /// The delegate is called only when IsDebugEnabled is true, so building an expensive
        /// message is skipped when it would not be written or buffered.
        /// </summary>
        void Debug(LoggingFunc<Object> delegateThatReturnsObject, Exception e);
        /// <summary>
        /// Issue a Debug log message 
        /// at the DEBUG log level.
        /// </summary>
        /// <param name="message">The message to log</param>
        void Debug(Object message);
        /// <summary>
        /// Issue a Debug log message
        /// at the DEBUG log level.
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="e">An exception to log</param>
        void Debug(Object message, Exception e);
        /// <summary>
        /// Issue a Debug log message using the Extended logging mechanism
        /// at the DEBUG log severity.
        /// </summary>
        /// <param name="msgFormat">String.Format format string</param>
        /// <param name="parameters">Object array of format parameters</param>
        void DebugEx(String msgFormat, params Object[] parameters);


        /// <summary>
        /// Issue a entry tracking and logging using the Extended logging mechanism
        /// at the DEBUG severity. This call should be accompanied with a call to Exit()
        /// </summary>
        /// <param name="methodName">Name of the method to log</param>
        void Entry(String methodName);

        /// <summary>
        /// Issue a Error log message
        /// at the ERROR severity.
        /// </summary>
        /// <param name="message">The message to log</param>
        void Error(Object message);

        /// <summary>
        /// Issue a Error log message 
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="e">An exception to log</param>
        void Error(Object message, Exception e);
        /// <summary>
        /// Issue a Error log message using the Extended logging mechanism
        /// at the ERROR severity.
        /// </summary>
        /// <param name="msgFormat">String.Format format string</param>
        /// <param name="parameters">Object array of format parameters</param>
        void ErrorEx(String msgFormat, params Object[] parameters);

        /// <summary>
        /// Issue a exit tracking and logging using the Extended logging mechanism
        /// at the DEBUG severity. This method should come after a call to Entry()
        /// </summary>
        /// <param name="methodName">Name of the method to log</param>
        void Exit(String methodName);
        
        /// <summary>
        /// Issue a exit tracking and logging using the Extended logging mechanism
        /// at the DEBUG severity. This method should come after a call to Entry()
        /// </summary>
        /// <param name="methodName">Name of the method to log</param>
        /// <param name="retVal">Object to log as a return method</param>
        void Exit(String methodName, Object retVal);

        /// <summary>
        /// Issue a Fatal log message 
        /// at the FATAL severity.
        /// </summary>
        /// <param name="message">The message to log</param>
        void Fatal(Object message);

        /// <summary>
        /// Issue a Fatal log message 
        /// at the FATAL severity.
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="e">An exception to log </param>
        void Fatal(Object message, Exception e);
        
        /// <summary>
        /// Issue a Info log message
        /// at the INFO log level.
        /// </summary>
        /// <param name="message">The usergenerated log message</param>
        void Info(Object message);

        /// <summary>
        /// Issue a Info log message 
        /// at the INFO log level.
        /// </summary>
        /// <param name="message">The user generated log message</param>
        /// <param name="e">An exception to log</param>
        void Info(Object message, Exception e);
        
        /// <summary>
        /// Obsolete; has no effect. Use ClearUseCase instead.
        /// </summary>
        [Obsolete("This method is obsolete, please use the SetUseCase and ClearUseCase methods to operated the NDC context")]
        void PopIdentifier();

        /// <summary>
        /// Obsolete; has no effect. Use SetUseCase instead.
        /// </summary>
        [Obsolete("This method is obsolete, please use the SetUseCase and ClearUseCase methods to operated the NDC context")]
        void PushIdentifier(String ident);

        /// <summary>
        /// Issue a Warn log message
        /// at the WARN log level.
        /// </summary>
        /// <param name="message">The user generated log message.</param>
        void Warn(Object message);

        /// <summary>
        /// Issue a Warn log message
        /// at the WARN log level.
        /// </summary>
        /// <param name="message">The user generated log message.</param>
        /// <param name="e">An exception to log</param>
        void Warn(Object message, Exception e);

        /// <summary>
        /// Pushes onto the per-thread NDC stack; pair each call with ClearUseCase on the same
        /// thread.
        /// </summary>
        void SetUseCase(string usecase);
        /// <summary>
        /// Pops the most recent use case from the current thread's NDC stack.
        /// </summary>
        void ClearUseCase();
    }

    /// <summary>
    /// Loaded by name from settings. It sets up the hierarchy and supplies the context providers
    /// and the buffer queue, either of which may be null.
    /// </summary>
    public interface ILTLoggerConfigurator
    {
        /// <summary>
        /// Called once under the LTLogger lock. If it throws, the console fallback is used instead.
        /// </summary>
        void ConfigureLogger(Hierarchy logger, out List<IContextProvider> contextProvider, out LimitedQueue<LoggingEvent> informationQueue);
        /// <summary>
        /// Called from the reconfiguration event to replace the providers and the queue in place.
        /// </summary>
        void ReconfigureAdditionalLoggerInfo(ref List<IContextProvider> contextProvider, ref LimitedQueue<LoggingEvent> informationQueue);
        event ReconfigurationOccured OnReconfigurationOccured;
    }

    /// <summary>
    /// Lets a message be built lazily, only when it will be written or buffered.
    /// </summary>
    public delegate TResult LoggingFunc<TResult>();
    public delegate void ReconfigurationOccured(ILTLoggerConfigurator configurator);
}
