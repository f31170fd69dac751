using System;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.Diagnostics;
using System.ServiceModel.Channels;

using IXVEVO.PC.ServiceModel.Configuration;
using IXVEVO.PC.ServiceModel.Interceptors;
using IXVEVO.PC.ServiceModel.Utils;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.ServiceModel
{
    /// <summary>
    /// Creates a host for a WCF service
    /// </summary>
    public class ManagedServiceHost : ServiceHost
    {
        /// <summary>
        /// One logger is shared by every host instance in the process.
        /// </summary>
        private readonly static ILTLogger _logger = LTLogger.GetLogger(typeof(ManagedServiceHost));
        private Type _serviceType;
        private bool _serviceExtended;

        /// <summary>
        /// Initializes a new instance of the ManagedServiceHost class
        /// </summary>
        /// <param name="serviceType">Specifies the type of service to host. </param>
        /// <exception cref="ArgumentNullException"><c>serviceType</c> is a null reference.</exception>
        /// <exception cref="InvalidOperationException"><c>serviceType</c> is not a Windows Communication Framework contract type or service type.</exception>

        public ManagedServiceHost(Type serviceType)
            : base(serviceType)
        {
            // Every constructor must reach Initialize, because InitializeRuntime reads
            // _serviceExtended and the error paths read _serviceType.FullName.
            Initialize(serviceType);
        }
        
        /// <summary>
        /// Initializes a new instance of the ManagedServiceHost class
        /// </summary>
        /// <param name="serviceType"> Specifies the type of service to host.</param>
        /// <param name="baseAddresses">An array of type <see cref="Uri"/> that contains the base addresses for the service hosted.</param>
        /// <exception cref="ArgumentNullException"><c>serviceType</c> is a null reference.</exception>
        /// <exception cref="InvalidOperationException"><c>serviceType</c> is not a Windows Communication Framework contract type or service type.</exception>
        public ManagedServiceHost(Type serviceType, params Uri[] baseAddresses)
            : base(serviceType, baseAddresses)
        {
            Initialize(serviceType);
        }

        /// <summary>
        /// Initializes a new instance of the IXVEVO.PC.ServiceModel.ManagedServiceHost class.
        /// </summary>
        /// <param name="serviceImple">The type of service to host.</param>
        /// <param name="bindingType">The type of binding to use.</param>
        /// <param name="configFile">The configuration file to use.</param>
        /// <param name="address">The address of the service.</param>
        /// <exception cref="ArgumentNullException"><c>serviceType</c> is a null reference.</exception>
        /// <exception cref="InvalidOperationException"><c>serviceType</c> is not a Windows Communication Framework contract type or service type.</exception>
        public ManagedServiceHost(Type serviceImple, Type bindingType, String configFile, Uri address)
            : this(serviceImple)
        {
            // If the helper finds no contract, the fallback takes the first interface from
            // GetInterfaces. Reflection does not guarantee that order, so with several interfaces
            // the chosen contract is not fixed.
            Type implementedContract = ServiceHelper.GetServiceInterfaceType(serviceImple); // Determine how you want to get the contract type
            if (implementedContract == null)
            {
                if (serviceImple.GetInterfaces().Length > 0)
                {
                    implementedContract = serviceImple.GetInterfaces()[0];
                }
                else
                {
                    ManagedServiceHost._logger.Error(string.Format("Type {0} must implement a service", serviceImple.FullName));
                }
            }

            // This goes through the overload below, which reads the binding from the external
            // configuration file rather than from the host's own config.
            AddServiceEndpoint(implementedContract, bindingType, configFile, address);
        }

        /// <summary>
        /// Initializes a new instance of the IXVEVO.PC.ServiceModel.ManagedServiceHost class.
        /// </summary>
        /// <param name="serviceImple">The type of service to host.</param>
        /// <param name="bindingType">The type of binding to use.</param>
        /// <param name="address">The address of the service.</param>
        /// <exception cref="ArgumentNullException"><c>serviceType</c> is a null reference.</exception>
        /// <exception cref="InvalidOperationException"><c>serviceType</c> is not a Windows Communication Framework contract type or service type.</exception>
        public ManagedServiceHost(Type serviceImple, Type bindingType, Uri address)
            : this(serviceImple, bindingType, GetDefaultConfigFileName(), address)
        {
        }

        /// <summary>
        /// Initializes a new instance of the IXVEVO.PC.ServiceModel.ManagedServiceHost class.
        /// </summary>
        /// <param name="serviceImple">The type of service to host.</param>
        /// <param name="bindingType">The type of binding to use.</param>
        /// <param name="address">The address of the service.</param>
        /// <exception cref="ArgumentNullException"><c>serviceType</c> is a null reference.</exception>
        /// <exception cref="InvalidOperationException"><c>serviceType</c> is not a Windows Communication Framework contract type or service type.</exception>
        public ManagedServiceHost(Type serviceImple, Type bindingType, String address)
            : this(serviceImple, bindingType, new Uri(address))
        {
        }

        /// <summary>
        /// Adds a service endpoint based on the contract of an implementation and the binding type. 
        /// </summary>
        /// <param name="implementedContract">The contract that is implemented by the service.</param>
        /// <param name="bindingType">The binding type.</param>
        /// <param name="configFile">Location of configuration file.</param>
        /// <param name="address">Service address.</param>
        protected void AddServiceEndpoint(Type implementedContract,
            Type bindingType,
            String configFile,
            Uri address)
        {
            _logger.Entry("AddServiceEndpoint");
            // Starts empty so the failure message can still be formatted when the configurator
            // throws before a name is read.
            String configName = String.Empty;

            try
            {
                var configurator = new ExternalConfigurator(configFile);

                configName = configurator.GetServiceBindingConfigName(implementedContract, bindingType);

                _logger.Debug(string.Format("Adding service: {0} using config file: {1} using config name: {2}", implementedContract.Name, configFile, configName));
                // The binding type's short name and the configuration name together select the
                // binding section to use.
                System.ServiceModel.Channels.Binding binding = configurator.GetBinding(bindingType.Name, configName, address);
                AddServiceEndpoint(implementedContract, binding, address);
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Failed to add service: {0} using config file: {1} using config name: {2}", implementedContract.Name, configFile, configName), e);
                // A bare throw keeps the original stack trace. The Exit entry is not logged on
                // this path.
                throw;
            }
            _logger.Exit("AddServiceEndpoint");
        }

        /// <summary>
        /// This method is called to initialize the runtime. 
        /// </summary>
        protected override void InitializeRuntime()
        {
            _logger.Entry("InitializeRuntime");
            try
            {
                // Base must run first because it builds ChannelDispatchers and the default
                // invokers that are wrapped below.
                base.InitializeRuntime();
                foreach (ChannelDispatcher channelDispatcher in this.ChannelDispatchers)
                {
                    foreach (var endPointDispatcher in channelDispatcher.Endpoints)
                    {
                        // A custom instance provider is set only when a service extension file
                        // exists. Otherwise WCF's default instance creation stays in place.
                        if (_serviceExtended)
                            endPointDispatcher.DispatchRuntime.InstanceProvider = this.GetIInstanceProvider();
                        foreach (var dispatchOperation in endPointDispatcher.DispatchRuntime.Operations)
                        {
                            if (_serviceExtended)
                                dispatchOperation.Invoker = GetExtendedInvoker(dispatchOperation.Invoker);
                            else
                            {
                                // Invokers marked INotReplaceableOperationInvoker are left as they
                                // are. Every other invoker is wrapped once in OperationInvoker.
                                var notReplaceableInvoker = dispatchOperation.Invoker as INotReplaceableOperationInvoker;
                                if (notReplaceableInvoker == null)
                                    dispatchOperation.Invoker = new OperationInvoker(dispatchOperation.Invoker);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // _serviceType is always set here, because every constructor calls Initialize.
                _logger.Error(string.Format("Failed InitializeRuntime for {0}",_serviceType.FullName), e);
                throw;
            }
            _logger.Exit("InitializeRuntime");
        }

        /// <summary>
        /// this method is overriden to provide additional initialization steps when the host is opening. 
        /// </summary>
        protected override void OnOpening()
        {
            _logger.Entry("OnOpening");
            try
            {
                base.OnOpening();

                foreach (ChannelDispatcher channelDispatcher in this.ChannelDispatchers)
                {
                    foreach (var endPointDispatcher in channelDispatcher.Endpoints)
                    {
                        foreach (var dispatchOperation in endPointDispatcher.DispatchRuntime.Operations)
                        {
                            // Every invoker is wrapped here with no
                            // INotReplaceableOperationInvoker check, unlike the non-extended
                            // branch of InitializeRuntime.
                            dispatchOperation.Invoker = new OperationInvoker(dispatchOperation.Invoker);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error(string.Format("Failed OnOpening for {0}", _serviceType.FullName), e);
                throw;
            }
            _logger.Exit("OnOpening");
        }

        private static String GetDefaultConfigFileName()
        {
            // The path comes from the hosting executable, not from the service assembly. For
            // example, C:\svc\Host.exe gives C:\svc\Host.exe.config.
            return Process.GetCurrentProcess().MainModule.FileName + ".config";
        }

        private void Initialize(Type serviceType)
        {
            _serviceType = serviceType;
            // The file check runs once per host. A file created after construction has no effect
            // until a new host is built.
            _serviceExtended = ExternalConfigurator.ServiceExtentionsFileExists(serviceType);
        }


        /// <summary>
        /// Called when InitializeRuntime and ServiceExtentionsFileExists
        /// </summary>
        private IOperationInvoker GetExtendedInvoker(IOperationInvoker invoker)
        {
            _logger.Exit("GetExtendedInvoker");
            var extendableInvoker = new ExtendableOperationInvoker(invoker, _serviceType);
            // With no interceptors registered, the operation still gets the standard
            // OperationInvoker wrapper rather than the bare invoker.
            if (extendableInvoker.IsEmpty())
            {
                _logger.Debug("No interceptors are registered");
                return new OperationInvoker(invoker);
            }
            
            _logger.Exit("GetExtendedInvoker");
            return extendableInvoker;
        }

        /// <summary>
        /// Called when InitializeRuntime and ServiceExtentionsFileExists
        /// </summary>
        private IInstanceProvider GetIInstanceProvider()
        {
            _logger.Exit("GetIInstanceProvider");
            var fileName = ExternalConfigurator.GetServiceExtentionsFileName(_serviceType);
            // The instance provider is built from the same per-service extension file that
            // switched on _serviceExtended.
            var instanceProvider = IXVEVO.PC.ServiceModel.Instanceation.InstanceProviderFetcher.GetIInstanceProvider(fileName, _serviceType);
            
            _logger.Exit("GetIInstanceProvider");
            return instanceProvider;
        }
    }
}
