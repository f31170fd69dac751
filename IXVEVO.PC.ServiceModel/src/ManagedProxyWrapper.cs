/*
 * Base for client wrappers around a generated WCF proxy. The real proxy is created lazily through
 * InstantiateProxy, with a binding that ExternalConfigurator builds for TBinding under a name
 * derived from the wrapper's own type. It is rebuilt whenever it is found not Opened. Derived
 * classes get the proxy through GetRealProxy and route calls through DelegatFunction or
 * DelegatAction. These log entry and exit under the caller's method name and raise InvocationError
 * before rethrowing. Dispose closes the proxy unless it has faulted and unhooks its events;
 * ReleaseRealProxy reuses that path but leaves the wrapper usable.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using IXVEVO.LT.Logger;
using IXVEVO.PC.ServiceModel.Configuration;


namespace IXVEVO.PC.ServiceModel
{
    /// <summary>
    /// Wraps the exception from a failed delegated call; an instance is passed to InvocationError
    /// handlers.
    /// </summary>
    public class FailureEventArgs : EventArgs
    {
        public Exception Error;

        public FailureEventArgs(Exception error)
        {
            Error = error;
        }
    }

    /// <summary>
    /// Base proxy class for all generated WCF proxy clients.
    /// </summary>
    public abstract class ManagedProxyWrapper<TBinding, TRealProxy>
        where TBinding : Binding 
        where TRealProxy : class, ICommunicationObject
    {
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (ManagedProxyWrapper<TBinding, TRealProxy>)); 

        /// <summary>
        /// Null before first validation and after a release or dispose; every call made through the
        /// wrapper shares it.
        /// </summary>
        protected TRealProxy _realProxy;
        /// <summary>
        /// Set for good by Dispose; ReleaseRealProxy sets it back to false.
        /// </summary>
        protected bool _disposed;
        
        /// <summary>
        /// Logs per-call entry and exit. GetLogger is virtual and called from the base constructor,
        /// so an override runs before the derived constructor body and cannot rely on fields that
        /// body sets.
        /// </summary>
        private ILTLogger _extLogger;
        public event ErrorEventHandler InvocationError;

        #region abstracts
        protected abstract TRealProxy InstantiateProxy(Binding binding, EndpointAddress remoteAddress);
        protected abstract Uri ServiceAddress { get; }
        
        #endregion

        #region constructors
        protected ManagedProxyWrapper()
        {
            _extLogger = GetLogger();
        }
        #endregion

        #region publics
        /// <summary>
        /// Validates that proxy is up and running. Otherwise creates a new one
        /// </summary>
        protected void ValidateRealProxy()
        {
            _logger.Entry("ValidateRealProxy");
            Uri serviceAddress = ServiceAddress;

            if (_disposed)
            {
                throw new InvalidOperationException("Proxy is disposed");
            }

            // On first use, an invalid address throws; later rebuilds only log it.
            if (_realProxy == null)
            {
                if (!IsValidAddress(serviceAddress))
                {
                    _logger.Error("Host name or port number not initialized");
                    throw new InvalidOperationException("Host name or port number not initialized");
                }

                InitializeRealProxy();
                _logger.Exit("ValidateRealProxy");
                return;
            }

            // A proxy still in the Created state also counts as not opened and is rebuilt. If the
            // address is invalid here, _realProxy stays null and GetRealProxy returns null instead
            // of throwing.
            if (_realProxy.State != CommunicationState.Opened)
            {
                _logger.Warn(string.Format("Real proxy element is in {0} state. Openning real proxy...", _realProxy.State));
                ReleaseRealProxy();
                if (IsValidAddress(serviceAddress))
                {
                    InitializeRealProxy();
                }
                else
                {
                    _logger.Error(string.Format("Invalid address: {0}", serviceAddress));
                }
            }
            _logger.Exit("ValidateRealProxy");
        }

        private bool IsValidAddress(Uri address)
        {
          
            return !string.IsNullOrEmpty(address.Host) && address.Port != 0;
        }
        #endregion

        #region protected
        protected TRealProxy GetRealProxy()
        {
            ValidateRealProxy();
            return _realProxy;            
        }
        #endregion

        #region privates
        private void InitializeRealProxy()
        {
            Uri serviceAddress = ServiceAddress;

            ExternalConfigurator externalConfigurator = CreateExternalConfigurator();
            string bindingConfigName = GetBindingConfigName(externalConfigurator);

            _logger.Debug(string.Format("Using address: {0} binding configuration name: {1}",
                serviceAddress.OriginalString, bindingConfigName));

            // With the default naming, the configuration name is "{WrapperType}_{TBinding}",
            // falling back to the common entry if absent. A new configurator, and so a fresh read
            // of the config file, is made on every proxy creation.
            Binding binding = externalConfigurator.GetBinding<TBinding>(bindingConfigName, serviceAddress);
            _realProxy = InstantiateProxy(binding, new EndpointAddress(serviceAddress));
            // These handlers only log, and Dispose removes them again.
            _realProxy.Faulted += OnClientFaulted;
            _realProxy.Opened += OnClientOpened;
            _realProxy.Closed += OnClientClosed;
        }

       /// <summary>
       /// Overriding lets a subclass supply a configurator built from a different file.
       /// </summary>
       protected virtual ExternalConfigurator CreateExternalConfigurator()
        {
            return new ExternalConfigurator();
        }

        protected virtual string GetBindingConfigName(ExternalConfigurator externalConfigurator)
        {
            return externalConfigurator.GetProxyBindingConfigName<TBinding>(this);
        }
        #endregion

        #region Disposal

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Close is skipped for a Faulted proxy because Close would throw there. A Close failure is
        /// logged and swallowed, and the events are unhooked and the proxy dropped either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _logger.Entry(string.Format("Dispose disposing={0}", disposing));
            if (!_disposed)
            {
                if (disposing)
                {
                    try
                    {
                        if (_realProxy != null && _realProxy.State != CommunicationState.Faulted)
                        {
                            _realProxy.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(String.Format("Failed to dispose {0} client", this.GetType().Name), ex);
                    }
                    finally
                    {
                        if (_realProxy != null)
                        {
                            _realProxy.Faulted -= OnClientFaulted;
                            _realProxy.Opened -= OnClientOpened;
                            _realProxy.Closed -= OnClientClosed;
                        }
                    }
                    _realProxy = null;
                }
                // Set even when disposing is false, in which case the proxy field is left in
                // place.
                _disposed = true;
            }
            _logger.Exit("Dispose");
        }

        /// <summary>
        /// Runs the full dispose path to close and drop the current proxy, then clears _disposed so
        /// ValidateRealProxy can build a new one. On an already disposed wrapper it does nothing.
        /// </summary>
        protected virtual void ReleaseRealProxy()
        {
            if (!_disposed)
            {
                Dispose(true);
                _disposed = false;
            }
        }

        private void OnClientClosed(object sender, EventArgs e)
        {
            _logger.Debug(String.Format("WCF client of type {0} has closed", GetType().Name));
        }

        private void OnClientOpened(object sender, EventArgs e)
        {
            _logger.Debug(String.Format("WCF client of type {0} has opened", GetType().Name));
        }

        private void OnClientFaulted(object sender, EventArgs e)
        {
            _logger.Warn(String.Format("WCF client of type {0} has faulted", GetType().Name));
        }

        #endregion

        protected TResult DelegatFunction<TResult>(Func<TResult> executable)
        {
            // Frame 1 is the wrapper method that called this helper, so its name is the one
            // logged; JIT inlining of that caller can change which frame is seen.
            StackFrame stackFrame = new StackFrame(1);
            string methodName = stackFrame.GetMethod().Name;
            _extLogger.Entry(methodName);
            try
            {
                TResult result = executable.Invoke();
                _extLogger.Exit(methodName);
                return result;
            }
            catch (Exception ex)
            {
                // Exit is logged only on success. On failure, InvocationError handlers run, then
                // the original exception is rethrown with its stack trace.
                OnInvokeError(new FailureEventArgs(ex));
                throw;
            }
        }

        protected void DelegatAction(Action executable)
        {
            StackFrame stackFrame = new StackFrame(1);
            string methodName = stackFrame.GetMethod().Name;
            _extLogger.Entry(methodName);

            try
            {
                executable.Invoke();
                _extLogger.Exit(methodName);
            }
            catch (Exception ex)
            {
                // Same failure path as DelegatFunction: handlers run before the rethrow, and no
                // exit entry is logged.
                OnInvokeError(new FailureEventArgs(ex));
                throw;
            }
        }

        private void OnInvokeError(FailureEventArgs e)
        {
            // Copying the event to a local keeps a handler removed between the null check and the
            // call from causing a NullReferenceException.
            ErrorEventHandler handler = InvocationError;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// By default this is the class's static logger, shared by every wrapper of the same closed
        /// generic type.
        /// </summary>
        protected virtual ILTLogger GetLogger()
        {
            return _logger;
        }
    }
}
