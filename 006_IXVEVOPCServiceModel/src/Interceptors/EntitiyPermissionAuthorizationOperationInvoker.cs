using System.ServiceModel.Dispatcher;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Globalization;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Runs the operation only when the user holds the permissions (e.g. "CREATE|UPDATE") on
    /// the entity, in the lab project for a lab permission; otherwise the call fails with
    /// PCServiceAuthorizationException.
    /// </summary>
    public class EntitiyPermissionAuthorizationOperationInvoker : OperationInvoker, INotReplaceableOperationInvoker
    {
        private readonly string _entityName;
        private readonly string _permissionToAuthorize;
        private readonly bool _isLabPermission;

        public EntitiyPermissionAuthorizationOperationInvoker(IOperationInvoker baseInvoker, string entityName,
                                                              string permissionToAuthorize, bool isLabPermission)
            : base(baseInvoker)
        {
            _entityName = entityName;
            _permissionToAuthorize = permissionToAuthorize;
            _isLabPermission = isLabPermission;
        }

        public override object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            if (!AuthorizationManagerFetcher.IsAllowed(instance, _isLabPermission, "IsAuthorized", _entityName, _permissionToAuthorize))
            {
                throw new PCServiceAuthorizationException(ResourceManager.ExceptionMessages[StringKey.MISSING_REQUIRED_ENTITY_PERMISSION]);
            }
            return base.Invoke(instance, inputs, out outputs);
        }
    }
}
