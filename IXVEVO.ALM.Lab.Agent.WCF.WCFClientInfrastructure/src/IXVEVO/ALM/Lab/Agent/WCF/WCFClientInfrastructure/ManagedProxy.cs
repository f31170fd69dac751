using System;
using System.Diagnostics;
using System.ServiceModel;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Behavior;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Common;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFClientInfrastructure
{
    //The ManagedProxy class inherits from ClientBase<T> and creates a wrapper around multiple ClientBase channel instances that
    //are created via the same ChannelFactory.As each ChannelFactory can only create a limited number of channels of a specific type there should not be
    //a one channel per factory scenario. Thus implementing a flyweight pattern where the ChannelFactory is the flyweight object. The Manager creates a ChannelFactoryies
    //(ManagedProxy + CommunicationFactories) per endpoint(and ServiceContract). So for 10 Clients on the same endpoint, the Manager would have
    //10 ManagedProxy instances and 1 CommunicationFactory instance, works for multiple endpoints.
    //A client that is connected to the manager via a certain endpoint would only retrieve a ManagedProxy object, thus, only if another client service creates
    //a ManagedProxy for the first time, a new CommunicationFactory with its necessary ChannelFactory instances and ManagedProxy instance will be
    //created. Otherwise, the existing ManagedProxy instance with its CommunicationFactory and ChannelFactory will be returned (since the number of clients
    //per endpoint is most likely less then ten, thus not causing a problem with the maximum number of channel factory instances).
    //Manged Proxies are NOT supposed to be shared between clients across applications on the same or different machines. thus, the deletion of
    //. the instance in the ProxyManager is sufficient.
    public class ManagedProxy<ServiceContract> : ClientBase<ServiceContract>, IDisposable where ServiceContract : class
    {
        #region Private Fields

        private bool _disposed;
        private readonly string _ownerName;
        #endregion //Private Fields
        #region Constructor

        public ManagedProxy(System.ServiceModel.Channels.Binding binding,EndpointAddress remoteAddress, string ownerName) : base(binding, remoteAddress)
        {
            _ownerName = ownerName;
            // Runs after the base constructor, so ChannelFactory and its endpoint already exist
            // when the behaviours are attached.
            InitializeManagedProxy();
        }
        #endregion //Constructor
        #region Event Handlers

        public void ManagedProxyClosed(object sender, EventArgs e)
        {
            LoggerProvider.Logger.WriteLine(_ownerName, string.Format("WCF client of type {0} was closed", GetType().Name));
        }

        public void ManagedProxyFaulted(object sender, EventArgs e)
        {
            // Goes to Trace rather than the owner's logger, so faults show up in trace listeners
            // only.
            Trace.TraceError("WCF client of type {0} has faulted ", GetType().Name);
        }

        public void ManagedProxyOpened(object sender, EventArgs e)
        {
            // Endpoint.Address is read at open time, so the logged address is the one actually in
            // use.
            LoggerProvider.Logger.WriteLine(_ownerName, string.Format("WCF client of type {0} with end point {1} has opened ", GetType().Name, Endpoint.Address));
        }
        #endregion Event Handlers
        #region Properties

        public ServiceContract ManagedProxyChannel
        {
            // Yields null if the inner channel does not implement the contract type, rather than
            // throwing a cast exception.
            get { return InnerChannel as ServiceContract; }
        }
        #endregion //Public Properties

        #region Initializer

        private void InitializeManagedProxy()
        {
            
            // adding framework behaviours:
            // adds the fault contract parser behaviour to the endpoint (is executed right before calling the client)
            ChannelFactory.Endpoint.Behaviors.Add(new EndPoinBehavior(_ownerName,CommunicationDirection.Send));
            // adds the WCF client responder to the contract of the endpoint (is executed AFTER the operation has been called on the service - and is used to parse fault messages) 
            ChannelFactory.Endpoint.Contract.Behaviors.Add(new ContractBehavior(_ownerName));  
            
            ((ICommunicationObject)this).Opened += ManagedProxyOpened;
            ((ICommunicationObject)this).Faulted += ManagedProxyFaulted;
            ((ICommunicationObject)this).Closed += ManagedProxyClosed;
            // Sets the per-call timeout to ten minutes, so a service operation may run that long
            // before the call throws a timeout.
            InnerChannel.OperationTimeout = new TimeSpan(0, 10, 0);
        }
        #endregion

        #region Dispose And Close

        /// <summary>
        /// Returns false rather than throwing when Close fails, leaving the state for the caller to
        /// inspect.
        /// </summary>
        private bool TryClose()
        {
            try
            {
                Close();
                return true;
            }
            catch (Exception e)
            {
                Trace.TraceError("The proxy failed to close gracefully, Exception {0}", e);
                return false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        //This is the actual Dispose method
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    //If disposing equals true, dispose all managed 
                    // and unmanaged resources.
                    ((ICommunicationObject)this).Opened -= ManagedProxyOpened;
                    ((ICommunicationObject)this).Faulted -= ManagedProxyFaulted;
                    ((ICommunicationObject)this).Closed -= ManagedProxyClosed;

                    // In our case, the proxy is disposed of per session. 
                    // Thus, if it is faulted, there will be an exception.
                    // Makes sure that proxy will be closed or aborted
                    if (State == CommunicationState.Faulted)
                    {
                        // A faulted channel cannot be closed, so Abort is the only way to release
                        // it here; calling Close would throw.
                        Abort();
                    }
                    else
                    {
                        // Any exception from Close is traced and swallowed, so Dispose never
                        // throws, even if the close fails.
                        TryClose();
                    }

                }
            }
            // Set outside the disposing check, so a call with disposing false also marks the proxy
            // disposed and later calls do nothing.
            _disposed = true;
        }
        #endregion
    }
}
