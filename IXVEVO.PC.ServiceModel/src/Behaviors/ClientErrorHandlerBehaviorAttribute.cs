/*
 * Attaches a contract behavior that acts only on the client side: it adds a
 * NetExceptionsMessageInspector to the client runtime and a ClientParamInspector to each client
 * operation. The ErrorsInterop value chosen at construction, None by default, goes to the message
 * inspector along with the runtime's maximum fault size. The validation, dispatch and
 * binding-parameter hooks do nothing.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using IXVEVO.PC.ServiceModel.Interceptors;

namespace IXVEVO.PC.ServiceModel.Behaviors
{
    /// <summary>
    /// Indicates that the attributed class or interface will behave as a IClientMessageInspector
    /// Copied from http://msdn.microsoft.com/en-us/library/ms751512.aspx#gtsrv_clnterrhndlrexmpl_topic4
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ClientErrorHandlerBehaviorAttribute : Attribute, IContractBehavior
    {
        /// <summary>
        /// Fixed at construction and passed to the message inspector this attribute adds.
        /// </summary>
        private readonly Errors.ErrorsInterop _errorsInterop;

        public ClientErrorHandlerBehaviorAttribute(Errors.ErrorsInterop errorsInterop)
        {
            _errorsInterop = errorsInterop;
        }

        public ClientErrorHandlerBehaviorAttribute()
        {
            _errorsInterop = Errors.ErrorsInterop.None;
        }

        public void Validate(ContractDescription contractDescription, ServiceEndpoint endpoint)
        {
        }

        public void ApplyDispatchBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, DispatchRuntime dispatchRuntime)
        {
        }

        public void ApplyClientBehavior(ContractDescription contractDescription, ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            ApplyClientBehavior(clientRuntime);
        }

        public void AddBindingParameters(ContractDescription contractDescription, ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        private void ApplyClientBehavior(ClientRuntime runtime)
        {
            foreach (IClientMessageInspector inspector in runtime.MessageInspectors)
            {
                // If a NetExceptionsMessageInspector is already present, the method returns before
                // adding anything, so applying the behavior twice to one runtime adds no second
                // set of inspectors.
                if (inspector is NetExceptionsMessageInspector)

                    return;
            }
            runtime.MessageInspectors.Add(new NetExceptionsMessageInspector(runtime.MaxFaultSize, _errorsInterop));
            foreach (ClientOperation clientOperation in runtime.Operations)
            {
                // Each operation gets its own parameter inspector, built from the runtime's
                // contract client type.
                clientOperation.ParameterInspectors.Add(new ClientParamInspector(runtime.ContractClientType));
            }
        }
    }
}
