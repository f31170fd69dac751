/*
 * Wraps one already-built service object in a WCF ServiceHost that does most of its setup when the
 * runtime is initialized rather than in the constructor. The constructor validates the instance
 * and address and attaches a service behavior. InitializeRuntime, which ServiceHost runs while
 * opening, adds the endpoints, metadata, endpoint and contract behaviors, and forces
 * single-instance mode before the base runtime is built from the description. A successful open
 * registers the host with ServiceRepository, and OnClosed unregisters it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Behavior;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Common;
using IExecutionAgentLogger = IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger.IExecutionAgentLogger;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFServerInfrastructure
{
    public class ManagedServiceHost : ServiceHost
    {
        /// <summary>
        /// Static, so every host shares the logger obtained when the class is first used.
        /// </summary>
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;
        /// <summary>
        /// Set from the constructor's contract argument; it supplies the main endpoint's contract
        /// and the name passed to ServiceRepository.
        /// </summary>
        private Type _serviceType;
        private readonly string _ownerName;
        private readonly string _serviceAddress;
        private readonly bool _isServiceInstanceImplBaseServiceInterface;

        /// <summary>
        /// The instance must implement the contract named by serviceContract and the address
        /// must be non-empty, otherwise a CommunicationException is thrown before any setup.
        /// </summary>
        public ManagedServiceHost(object serviceContractImplInstance, Type serviceContract, string serviceAddress, string ownerName)
            : base(serviceContractImplInstance, new Uri[0])
        {
            // Computed before validation; it decides later whether a second endpoint for the base
            // interface is exposed.
            _isServiceInstanceImplBaseServiceInterface = IsServiceInstanceImplBaseService(serviceContractImplInstance);

            // The lookup uses the contract's Name string, not the Type object itself.
            var interfaceType = serviceContractImplInstance.GetType().GetInterface(serviceContract.Name);
            if (interfaceType == null)
            {
                var errorMessage = string.Format("The instance you have provided doesn't implement the WCF interface {0}", serviceContract.Name);
                System.Diagnostics.Trace.TraceError(errorMessage);
                throw new CommunicationException(errorMessage);
            }

            // Null and "" are rejected, but a whitespace-only address passes this check.
            if (string.IsNullOrEmpty(serviceAddress))
            {
                System.Diagnostics.Trace.TraceError("The service address can't be empty");
                throw new CommunicationException("The service address can't be empty");
            }

            // The base constructor gets no base addresses, so this value is used as given for the
            // main endpoint and as the prefix for the base-interface endpoint.
            _serviceAddress = serviceAddress;
            _ownerName = ownerName;
            
            InitalizeManagedHost(serviceContract);
        }

        /// <summary>
        /// Appended to the contract name only to form the key given to UnRegisterService in
        /// OnClosed.
        /// </summary>
        public string UniqueAddress { get; set; }

        /// <summary>
        /// If the host is not closed you will see this error in Trace:
        /// "The server did not provide a meaningful reply; this might be caused by a contract mismatch, 
        /// a premature session shutdown or an internal server error."
        /// So TryClose() is a way to try to close in a known way. The close can also be done by timeout 
        /// Close() will try to close the host asynchronously, that is why the "did not provide a meaningful reply error apears 
        /// in the Trace
        /// </summary>
        public bool TryClose()
        {
            // Any exception from Close is logged and turned into false, so callers can shut down
            // without a try block.
            try
            {
                Close();
                return true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("The service didn't manage to close gracefully Exception {0}", e);
                return false;
            }
        }
        private bool IsServiceInstanceImplBaseService(object serviceContractImplInstance)
        {
            var baseInterface = serviceContractImplInstance.GetType().GetInterface(typeof(WCFTestingToolCommunicationAPI.IBaseWCFService).Name);
            return (baseInterface != null);
        }

        private void InitalizeManagedHost(Type serviceContract)
        {
            _serviceType = serviceContract;
            // Added at construction, before any endpoint exists, so it sits in the description
            // ahead of the behaviors added during InitializeRuntime.
            Description.Behaviors.Add(new ServiceBehavior(_ownerName));
        }

        private void AddBehaviorToServiceEndPoint()
        {
            // Must run after the endpoints are added, otherwise the loop finds nothing and no
            // endpoint or contract behavior is attached.
            foreach (var serviceEndPoint in Description.Endpoints)
            {
                serviceEndPoint.Behaviors.Add(new EndPoinBehavior(_ownerName, CommunicationDirection.Incomming));
                serviceEndPoint.Contract.Behaviors.Add(new ContractBehavior(_ownerName));
            }
        }

        private void AddBehaviorAttributeToService()
        {
            // Only the first ServiceBehaviorAttribute is adjusted; Single mode matches the one
            // instance passed to the base constructor.
            foreach (IServiceBehavior behavior in Description.Behaviors)
            {
                if (behavior is ServiceBehaviorAttribute)
                {

                    if ((behavior as ServiceBehaviorAttribute).InstanceContextMode != InstanceContextMode.Single)
                    {
                        LoggerProvider.Logger.WriteLine(_ownerName, "The ServiceBehaviorAttribute must be a singelton type");
                        (behavior as ServiceBehaviorAttribute).InstanceContextMode = InstanceContextMode.Single;
                    }
                    (behavior as ServiceBehaviorAttribute).UseSynchronizationContext = false;
                    break;
                }
            }
        }

        private void AddMetadataInformation()
        {
            // An existing metadata behavior is kept as is, including its policy version; only a
            // newly created one gets Policy15.
            var metadataBehavior = Description.Behaviors.Find<ServiceMetadataBehavior>();
            if (metadataBehavior == null)
            {
                metadataBehavior = new ServiceMetadataBehavior();
                metadataBehavior.MetadataExporter.PolicyVersion = PolicyVersion.Policy15; ;
                Description.Behaviors.Add(metadataBehavior);
            }
         }

        protected override void OnClosed()
        {
            // Runs after the host has closed, whether closed through TryClose or directly.
            ServiceRepository.Instance.UnRegisterService(this, _serviceType.Name + UniqueAddress, _ownerName);
            base.OnClosed();
        }

        protected override void InitializeRuntime()
        {
            _logger.EnterFunction(_ownerName);
            try
            {
                // Both endpoints share the same binding.
                AddServiceEndpoint(_serviceType, ConfigurationUtilities.TestingToolBinding, _serviceAddress);
                if (_isServiceInstanceImplBaseServiceInterface)
                {
                    // The interface name is appended with no separator, e.g. an address ending
                    // "/Runner/" yields ".../Runner/IBaseWCFService".
                    AddServiceEndpoint(typeof(WCFTestingToolCommunicationAPI.IBaseWCFService), ConfigurationUtilities.TestingToolBinding, _serviceAddress + typeof(WCFTestingToolCommunicationAPI.IBaseWCFService).Name);
                }
                AddMetadataInformation();
                AddBehaviorToServiceEndPoint();
                AddBehaviorAttributeToService();
                // The base builds the dispatch runtime from the description, so every endpoint and
                // behavior change must come before this call.
                base.InitializeRuntime();

                // Reached only when the base initialization succeeded, so a host that failed to
                // open is never registered.
                ServiceRepository.Instance.RegisterService(this, _serviceType.Name, _ownerName);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Failed InitializeRuntime for {0}: {1}", _serviceType.FullName, e);
                // Rethrown after tracing, so ExitFunction is not logged for a failed
                // initialization.
                throw;
            }

            _logger.ExitFunction(_ownerName);
        }

    }
}
