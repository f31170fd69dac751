/*
 * Looks up the WCF error handlers configured for a given config file name and caches them. The
 * file name is formatted into a config string, which serves both as the cache key and as the key
 * into GlobalRegistry.Containers. On a cache miss, the method resolves IExternalErrorHandlers from
 * that container, if it is registered, and caches the resolved instance's ErrorHandlers list. A
 * missing container, a missing registration or a thrown exception all cache an empty list instead.
 * Each config string is therefore resolved once, and later calls return the same cached list
 * object.
 */
using System.Collections.Generic;
using System.ServiceModel.Dispatcher;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Registry;

namespace IXVEVO.PC.ServiceModel.Errors
{
    public class ExternalErrorHandlers : IExternalErrorHandlers
    {
        #region private members

        private const string DEFUALT_CONFIG_STRING = "Name=WCFExtentions;File={0};Type=1;ConfigInDat=true";

        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (ExternalErrorHandlers));

        /// <summary>
        /// Holds an empty list for config strings that produced no handlers, so a failed lookup is
        /// not retried on later calls.
        /// </summary>
        private static readonly Dictionary<string, List<IErrorHandler>> _errorHandlersCash =
            new Dictionary<string, List<IErrorHandler>>();
        #endregion

        public List<IErrorHandler> ErrorHandlers { get; set; }

        public static List<IErrorHandler> GetHandlers(string configFileName)
        { 
            _logger.Entry("GetHandlers");
            var configString = string.Format(DEFUALT_CONFIG_STRING, configFileName);
            if(_errorHandlersCash.ContainsKey(configString))
                return _errorHandlersCash[configString];
            _logger.Debug(string.Format("Using config string {0}", configString));
            bool foundErrorHandlers = false;
            IExternalErrorHandlers errorHandlers;
            // A null container skips straight to the empty-list fallback below.
            if (GlobalRegistry.Containers[configString] != null)
            {
                try
                {
                    if (GlobalRegistry.Containers[configString].IsRegistered<IExternalErrorHandlers>())
                    {
                        errorHandlers = GlobalRegistry.Containers[configString].Resolve<IExternalErrorHandlers>();
                        foundErrorHandlers = true;
                        // The cache stores a reference to the resolved instance's list, not a copy
                        // of it.
                        _errorHandlersCash.Add(configString, errorHandlers.ErrorHandlers);
                    }
                }
                catch (System.Exception ex)
                {
                    // A throwing IsRegistered or Resolve is only logged; foundErrorHandlers stays
                    // false, so an empty list gets cached for this key.
                    _logger.Error(ex);
                }
            }
            if (!foundErrorHandlers)
            {
                _logger.Info(string.Format("No external error handlers found for {0}", configString));
                _errorHandlersCash.Add(configString, new List<IErrorHandler>());
            }
            var result = _errorHandlersCash[configString];
            _logger.Exit("GetHandlers", result.Count);
            return result;
        }
    }
}
