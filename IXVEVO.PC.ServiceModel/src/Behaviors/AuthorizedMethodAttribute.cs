/*
 * Marks a service operation so that, during dispatch setup, its invoker is replaced by an
 * ActionAuthorizationOperationInvoker built from the current invoker and the attribute's entity
 * name and action. The other three behavior hooks are empty, so nothing changes on the client or
 * in validation.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using IXVEVO.PC.ServiceModel.Interceptors;

namespace IXVEVO.PC.ServiceModel.Behaviors
{
    [AttributeUsage(System.AttributeTargets.Method)]
    public class AuthorizedMethodAttribute : Attribute, IOperationBehavior
    {
        public string ActionToAuthorize { set; get; }
        public string EntityName { get; set; }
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

            // The current invoker goes into the new invoker's constructor, which puts the new one
            // in front of it. EntityName and ActionToAuthorize are read once, here, when dispatch
            // behavior is applied.
            dispatchOperation.Invoker = new ActionAuthorizationOperationInvoker(currentInvoker,
                                                                                EntityName, ActionToAuthorize);
        }

        public void Validate(OperationDescription operationDescription)
        {
   
        }

        #endregion
    }
}
