/*
 * Creates a client-side proxy for ClientContract that has no implementation behind it: Castle
 * DynamicProxy routes each call on it to a WCFCommandExecuter acting as interceptor, built for the
 * testing tool binding and address plus a response address. CreateProxy builds the executer,
 * generates the proxy, then calls Init with the listener; a failure anywhere disposes the executer
 * and is rethrown as ProxyCreationException. The factory keeps that executer so ClearProxy and
 * Dispose act on it later.
 */
using System;
using System.Diagnostics;
using Castle.Core;
using Castle.DynamicProxy;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using System.ServiceModel;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client
{
    public class ClientApplicationProxyFactory<ClientContract, WCFContract> : IDisposable
        where ClientContract : WCFContract
        where WCFContract : class
    {
        private WCFCommandExecuter<WCFContract> _wcfCommandExecuter;

        private bool _disposed = false;

        public ClientContract CreateProxy(string ownerName, IServiceConnectivityTrackerListener listener, string testingToolServiceAddress, string responseServiceAddress)
        {
            try
            {
                var commBinding = ConfigurationUtilities.TestingToolBinding;
                var commEndpointAddress = new EndpointAddress(testingToolServiceAddress);

                _wcfCommandExecuter = new WCFCommandExecuter<WCFContract>(ownerName, commBinding, commEndpointAddress, responseServiceAddress);

                var interceptors = new IInterceptor[] { _wcfCommandExecuter };

                ProxyGenerator generator = ProxyGeneratorProvider.GetProxyGenerator();
                // The generated type implements ClientContract, so the cast holds; with no target,
                // the interceptor must supply every result.
                ClientContract proxy = (ClientContract)generator.CreateInterfaceProxyWithoutTarget(typeof(ClientContract), interceptors);
                LoggerProvider.Logger.WriteLine(ownerName, string.Format("A client proxy was created that supports the interface {0}", typeof(WCFContract).Name));
                // Init runs only after the proxy exists, so a failure here still reaches the catch
                // and frees the executer.
                _wcfCommandExecuter.Init(listener);
                return proxy;
            }
            catch (Exception exception)
            {
                Trace.TraceError("Failed to create ClientApplicationProxy Exception - {0}", exception);
                DisposeCommandExecutor(); 
                throw new ProxyCreationException("Failed to create ClientApplicationProxy", exception);
            }
        }

        private void DisposeCommandExecutor()
        {
            if (_wcfCommandExecuter != null)
            {
                _wcfCommandExecuter.Dispose();
                LoggerProvider.Logger.WriteLine("Disposing command executor");
            }
        }

        public void ClearProxy()
        {
            // Needs a prior CreateProxy; before one, the field is null.
            _wcfCommandExecuter.ClearCommandExecuter();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && _wcfCommandExecuter != null)
                {
                    DisposeCommandExecutor();
                }
            }
            // Set even when disposing is false, so any later Dispose call does nothing.
            _disposed = true;
        }
    }
}
