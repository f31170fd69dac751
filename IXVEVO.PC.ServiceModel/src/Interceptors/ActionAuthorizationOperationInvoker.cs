using System.ServiceModel.Dispatcher;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Runs the operation only when the business layer's authorization manager allows the action
    /// on the entity (or, without an entity, allows it at all); otherwise the call fails with
    /// PCServiceAuthorizationException.
    /// </summary>
    public class ActionAuthorizationOperationInvoker : OperationInvoker, INotReplaceableOperationInvoker
    {
        private readonly string _entityName;
        private readonly string _actionToAuthorize;

        public ActionAuthorizationOperationInvoker(IOperationInvoker baseInvoker, string entityName, string actionToAuthorize)
            : base(baseInvoker)
        {
            _entityName = entityName;
            _actionToAuthorize = actionToAuthorize;
        }

        public override object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            IAuthorizationManager authorizationManager = BLRegistry.Resolve<IAuthorizationManager>();
            bool general = string.IsNullOrEmpty(_entityName);
            bool allowed = general
                ? authorizationManager.IsActionAllowed(_actionToAuthorize)
                : authorizationManager.IsActionAllowed(_entityName, _actionToAuthorize);
            if (!allowed)
            {
                throw new PCServiceAuthorizationException(ResourceManager.ExceptionMessages[
                    general ? StringKey.ACTION_NOT_AUTHORIZED_GENERAL : StringKey.ACTION_NOT_AUTHORIZED]);
            }
            return base.Invoke(instance, inputs, out outputs);
        }
    }
}
