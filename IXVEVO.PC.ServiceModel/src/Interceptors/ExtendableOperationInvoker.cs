/*
 * Wraps a WCF operation invoker so that a list of interceptors is notified before each call, after
 * it succeeds, or when it throws. The first constructor starts with no interceptors. The second
 * asks OperationInterceptorsCollection for the list configured in the file that
 * ExternalConfigurator names for the service type.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Dispatcher;
using IXVEVO.PC.ServiceModel.Configuration;
using IXVEVO.PC.ServiceModel.Interceptors;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    public class ExtendableOperationInvoker : OperationInvoker
    {
        private readonly List<IOperationInterceptor> _interceptors;

        public ExtendableOperationInvoker(IOperationInvoker baseInvoker) : base(baseInvoker)
        {
            _interceptors = new List<IOperationInterceptor>();
        }

        public ExtendableOperationInvoker(IOperationInvoker baseInvoker, Type serviceType) : base(baseInvoker)
        {
            var configFileName = ExternalConfigurator.GetServiceExtentionsFileName(serviceType);
            _interceptors = OperationInterceptorsCollection.GetInterceptors(configFileName);
        }


        /// <summary>
        /// Interceptors run in list order at every stage. BeforeOperation runs outside the try, so
        /// if it throws, neither the base invoker nor OperationFailed is reached. An AfterOperation
        /// that throws does trigger OperationFailed on all interceptors.
        /// </summary>
        public override object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            foreach (var interceptor in _interceptors)
                interceptor.BeforeOperation(_method, inputs);

            object result;
            try
            {
                result = base.Invoke(instance, inputs, out outputs);

                foreach (var interceptor in _interceptors)
                    interceptor.AfterOperation(_method, outputs, result);
            }
            catch (Exception ex)
            {
                foreach (var interceptor in _interceptors)
                    interceptor.OperationFailed(_method, inputs, ex);
                // A bare throw keeps the original stack trace once every interceptor has been
                // told.
                throw;
            }
            return result;
        }

        /// <summary>
        /// True for the first constructor, or when the configured list is empty.
        /// </summary>
        public bool IsEmpty()
        {
            return _interceptors.Count == 0;
        }

    }
}
