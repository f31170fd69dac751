/*
 * Marks a service operation so that, when WCF applies its dispatch behavior, the operation's
 * invoker is wrapped in an EntitiyPermissionAuthorizationOperationInvoker built from the entity
 * name, permission and lab flag set on the attribute. The binding-parameter, client and validation
 * hooks do nothing, so the attribute only affects the service side.
 */
using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using IXVEVO.PC.ServiceModel.Interceptors;

namespace IXVEVO.PC.ServiceModel.Behaviors
{
    [AttributeUsage(System.AttributeTargets.Method)]
    public class AuthorizedEntityPermissionAttribute : Attribute, IOperationBehavior
    {
        public string PermissionToAuthorize { set; get; }
        public string EntityName { get; set; }

        public bool IsLabPermission { get; set; }

        #region IOperationBehavior Members

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation)
        {
        }

        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            IOperationInvoker currentInvoker = dispatchOperation.Invoker;

            // The existing invoker is passed to the new one instead of being dropped. The property
            // values are copied at this point, so changing the attribute afterwards does not
            // affect the installed invoker.
            dispatchOperation.Invoker = new EntitiyPermissionAuthorizationOperationInvoker(currentInvoker,
                                                                                 EntityName, PermissionToAuthorize,IsLabPermission);
        }

        public void Validate(OperationDescription operationDescription)
        {
        }

        #endregion
    }
}
