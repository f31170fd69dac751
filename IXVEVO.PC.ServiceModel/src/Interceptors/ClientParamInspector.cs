using System;
using System.Collections.Generic;
using System.ServiceModel.Dispatcher;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Handles logging for each service type created on the client side.
    /// </summary>
    public class ClientParamInspector : IParameterInspector
    {
        /// <summary>
        /// One logger per service type, keyed by the type's full name and shared by all inspector
        /// instances.
        /// </summary>
        private static readonly Dictionary<string, ILTLogger> _servicesloggers = new Dictionary<string, ILTLogger>();
        private static readonly object                        _lockObject = new object();
        private ILTLogger                                     _logger;
        /// <summary>
        /// serviceType must not be null, because its FullName keys the logger cache.
        /// </summary>
        public ClientParamInspector(Type serviceType)
        {
            InitLogger(serviceType);
        }

        public object BeforeCall(string operationName, object[] inputs)
        {
            _logger.Entry(operationName);
            // This value comes back to AfterCall as correlationState, which AfterCall does not
            // use.
            return null;
        }
        public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState)
        {
            _logger.Exit(operationName);
        }    

        private void InitLogger(Type serviceType)
        {
            if(_logger == null)
            {
                var typename = serviceType.FullName;
                lock(_lockObject)
                {
                    // Checked and read under the lock, so that two threads add the key only once,
                    // since Add throws on a duplicate key, and no read meets an Add.
                    if (!_servicesloggers.ContainsKey(typename))
                    {
                        _servicesloggers.Add(typename, LTLogger.GetLogger(serviceType));
                    }
                    _logger = _servicesloggers[typename];
                }
            }
        }
    }
}
