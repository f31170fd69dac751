/*
 * A container component that carries a list of interceptors. The static GetInterceptors resolves
 * that component once per extension file and caches the list for the life of the process. One lock
 * guards the cache, so concurrent first calls resolve only once, and empty results are cached too.
 */
using System.Collections.Generic;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Registry;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// The operation interceptors registered in a service's extension file (a Windsor container),
    /// as an IOperationInterceptorsCollection component.
    /// </summary>
    public class OperationInterceptorsCollection : IOperationInterceptorsCollection
    {
        private const string DEFUALT_CONFIG_STRING = "Name=WCFExtentions;File={0};Type=1;ConfigInDat=true";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(OperationInterceptorsCollection));

        /// <summary>
        /// Keyed by the formatted config string, and entries are never removed.
        /// </summary>
        private static readonly Dictionary<string, List<IOperationInterceptor>> _interceptorsCash =
            new Dictionary<string, List<IOperationInterceptor>>();
        private static readonly object _lockObject = new object();

        public OperationInterceptorsCollection()
        {
            // Starts empty so that a container-built instance whose property is never set yields
            // an empty list, not null.
            Interceptors = new List<IOperationInterceptor>();
        }

        public List<IOperationInterceptor> Interceptors { get; set; }

        /// <summary>
        /// An empty list when the file has no collection registered.
        /// </summary>
        public static List<IOperationInterceptor> GetInterceptors(string configFileName)
        {
            _logger.Entry("GetInterceptors");
            var configString = string.Format(DEFUALT_CONFIG_STRING, configFileName);
            // The lookup and the read both run under the lock, so a slow first resolve blocks
            // every other caller.
            lock (_lockObject)
            {
                List<IOperationInterceptor> result;
                if (!_interceptorsCash.TryGetValue(configString, out result))
                {
                    result = new List<IOperationInterceptor>();
                    IContainer container = GlobalRegistry.Containers[configString];
                    try
                    {
                        if (container != null && container.IsRegistered<IOperationInterceptorsCollection>())
                        {
                            var collection = container.Resolve<IOperationInterceptorsCollection>();
                            if (collection.Interceptors != null)
                                result = collection.Interceptors;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // The failure is logged and the empty list below is still cached, so that
                        // file is not tried again in this process.
                        _logger.Error(ex);
                    }
                    if (result.Count == 0)
                        _logger.Info(string.Format("No operation interceptors found for {0}", configString));
                    _interceptorsCash.Add(configString, result);
                }
                _logger.Exit("GetInterceptors", result.Count);
                return result;
            }
        }
    }
}
