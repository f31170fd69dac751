/*
 * Keeps a single static IContainer behind static methods that register, resolve and release
 * implementations. The static constructor builds it from the default config file before any member
 * is used. SetNewConfigFile and SetContainer replace it, and every later call goes to whichever
 * container was set last. The Resolve overloads trace the exception message and data, then rethrow
 * the exception unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.PC.Registry;

namespace IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry
{
    /// <summary>
    /// The registry class of communicator implementations of the core
    /// </summary>
    public class ServicesRegistry
    {
        private const string DEFAULT_CONFIG_FILE_NAME = "ExecutionManager.xml";

        /// <summary>
        /// Shared by every static method. When a new container is assigned, the old one is dropped
        /// here without being cleared or released.
        /// </summary>
        private static IContainer InnerContainer { get; set; }

        /// <summary>
        /// Runs once before any static member is used. _logger is assigned first, then the
        /// container is loaded from the default file.
        /// </summary>
        static ServicesRegistry()
        {
            _logger = LoggerProvider.Logger;
            SetNewConfigFile(DEFAULT_CONFIG_FILE_NAME);
        }

        /// <summary>
        /// creates new registry (deletes current one) and loads
        /// services list from new config file
        /// </summary>
        /// <param name="configFile">configuration file name</param>
        public static void SetNewConfigFile(string configFile)
        {
            // Recorded before the container is built, so the name is stored even if
            // ContainerFactory.Create throws.
            _configFileName = configFile;
            CreateContainer(_configFileName);
        }

        /// <summary>
        /// creates new inner container
        /// </summary>
        /// <param name="configFile">configuration file name</param>
        private static void CreateContainer(string configFile)
        {
            InnerContainer = ContainerFactory.Create(configFile);
        }

        /// <summary>
        /// Sets the container of the registry
        /// </summary>
        /// <param name="container"></param>
        public static void SetContainer(IContainer container)
        {
            // The file name stored in _configFileName is left as it was, so it may no longer
            // describe the active container.
            InnerContainer = container;
        }

        /// <summary>
        /// Releases an instance created by resolve.
        /// </summary>
        /// <param name="instance"></param>
        public static void Release(object instance)
        {
            InnerContainer.Release(instance);
        }

        #region Resolve Methods

        public static T Resolve<T>()
        {
            try
            {
                return InnerContainer.Resolve<T>();
            }
            catch (Exception e)
            {
                WriteErrorToLog(e);
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        private static void WriteErrorToLog(Exception ex)
        {
            // Goes to System.Diagnostics.Trace, not to the execution-agent logger.
            Trace.TraceError("{0}\n\r{1}", ex.Message, ex.Data);
        }

        public static T Resolve<T>(object argumentsAsAnonymousType)
        {
            try
            {
                // Arguments come as an anonymous object, such as new { testingToolGuid = guid }
                // from the communication factory.
                return InnerContainer.ResolveArguments<T>(argumentsAsAnonymousType);
            }
            catch (Exception e)
            {
                WriteErrorToLog(e);
                throw;
            }
        }

        public static T Resolve<T>(string key, object argumentsAsAnonymousType)
        {
            try
            {
                // The key picks one named registration of T, e.g. "WcftestingToolExecuter" or
                // "MaintenanceExecutor".
                return InnerContainer.ResolveArguments<T>(key, argumentsAsAnonymousType);
            }
            catch (Exception e)
            {
                WriteErrorToLog(e);
                throw;
            }
        }
        #endregion // Resolve Methods

        /// <summary>
        /// The where clause makes the compiler require TTo to be a class assignable to TFrom.
        /// </summary>
        public static void RegisterType<TFrom, TTo>(LifeTimeBehavior lifeTimeBehavior) where TTo : class, TFrom
        {
            InnerContainer.RegisterType<TFrom, TTo>(lifeTimeBehavior);
        }

        public static void RegisterInstance<TInterface>(TInterface instance)
        {
            InnerContainer.RegisterInstance<TInterface>(instance);
        }

        public static void Clear()
        {
            InnerContainer.Clear();
        }

#region members
        private static IExecutionAgentLogger _logger;
        private static string _configFileName;
#endregion
    }
}
