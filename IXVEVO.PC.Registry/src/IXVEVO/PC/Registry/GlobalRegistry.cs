/*
 * Exposes one static ContainersCollection and a global configuration string that selects the
 * global container from it. The string defaults to the ServiceRegistry entry in
 * ServiceRegistry.config in the dat directory and is fixed once it is first read or set.
 */
using System;
using IXVEVO.LT.Logger;


namespace IXVEVO.PC.Registry
{
    /// <summary>
    /// Provides global access to service registry
    /// </summary>
    public static class GlobalRegistry
    {
        private const string DEFAULT_SERVICE_REGISTRY_FILENAME = "ServiceRegistry.config";
        private const string SERVICE_REGISTRY_NAME = "ServiceRegistry";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (GlobalRegistry));
        private static readonly ContainersCollection _containers = new ContainersCollection();
        private static string _globalContainerConfigString;

        public static IContainer GlobalContainer
        {
            get
            {
                return Containers[GlobalContainerConfigString];
            }
        }

        /// <summary>
        /// Returns null with a warning when the container could not be built, including for strings
        /// that failed earlier.
        /// </summary>
        public static IContainer Container(string configString)
        {
            IContainer container = _containers[configString];
            if (container == null)
            {
                _logger.Warn(string.Format("Container {0} not found", configString));
            }
            return container;
        }

        public static ContainersCollection Containers
        {
            get
            {
                return _containers;
            }
        }

        /// <summary>
        /// Reading the property stores the default, so any later assignment is rejected; set the
        /// string before GlobalContainer is first used.
        /// </summary>
        public static string GlobalContainerConfigString
        {
            get
            {
                if (_globalContainerConfigString == null)
                {
                    _globalContainerConfigString = string.Format("Name={0};File={1};Type=0;ConfigInDat=true",
                                                                 SERVICE_REGISTRY_NAME, DEFAULT_SERVICE_REGISTRY_FILENAME);
                }
                return _globalContainerConfigString;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // A second assignment is logged as an error and ignored rather than thrown.
                if (_globalContainerConfigString != null)
                {
                    _logger.Error("Global container can be configured only once");
                    return;
                }

                _logger.Debug("Global container configured with:" + value);
                _globalContainerConfigString = value;
            }
        }
    }
}
