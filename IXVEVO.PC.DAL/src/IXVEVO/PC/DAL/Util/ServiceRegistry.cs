using System;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Registry;
using IXVEVO.PC.Common;
using IXVEVO.PC.Globalization;
namespace IXVEVO.PC.DAL.Util
{
    /// <summary>
    /// Helper class used to get reference on service registry.
    /// </summary>
    public static class ServiceRegistry
    {
        const string CONFIG_STR = "Name=DB;File=IXVEVO.PC.DAL.xml;Type=1;ConfigInDat=true";
        static IContainer _serviceRegistry;
        /// <summary>
        /// Double-checked lock, so the container is fetched from the global registry only once, on
        /// first use.
        /// </summary>
        private static void Validate()
        {
            if (_serviceRegistry == null)
            {
                lock (_lockObject)
                {
                    if (_serviceRegistry == null)
                    {
                        _serviceRegistry = GlobalRegistry.Containers[CONFIG_STR];
                    }
                }
            }
        }
        /// <summary>
        /// Get the reference to the service registry with DB connections providers.
        /// </summary>
        public static IContainer Container
        {
            get
            {
                Validate();
                return _serviceRegistry;
            }
        }

        /// <summary>
        /// Reports false until Container has been read once, even when the registry is available.
        /// </summary>
        public static bool IsConfigured()
        {
            return _serviceRegistry != null;
        } 

        private static readonly object _lockObject = new object();
    }
}
