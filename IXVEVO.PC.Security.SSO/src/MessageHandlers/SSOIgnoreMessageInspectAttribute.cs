/*
 * Marks a service operation so the SSO message inspector skips it: when the dispatch behavior is
 * applied, the operation's input action is registered with the inspector through IgnoreOperation.
 * The other behavior members do nothing.
 */
using System;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Web;

namespace IXVEVO.PC.Security.SSO.MessageHandlers
{
    public class SSOIgnoreMessageInspectAttribute : Attribute, IOperationBehavior
    {
        #region IOperationBehavior Members

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
            
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {

        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            var inspectors = dispatchOperation.Parent.MessageInspectors;
            // Matches the exact SSOMessageInspector type, so a subclass is not found; with no
            // match the operation is not registered.
            var inspector = inspectors.FirstOrDefault(x => x.GetType() == typeof(SSOMessageInspector));
            if (inspector != null)
            {
                var ssoInspector = inspector as SSOMessageInspector;
                if (ssoInspector != null)
                {
                    // The action of the Input-direction message is the key the inspector is told
                    // to ignore; First throws if the operation has no input message.
                    var inputMsg = operationDescription.Messages.First(x => x.Direction == MessageDirection.Input);
                    if (inputMsg != null)
                    {
                        ssoInspector.IgnoreOperation(inputMsg.Action);
                    }
                }
            }
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        #endregion
    }
}
