/*
 * Before delegating, turns the permission string into PermissionTypes flags and, for a lab
 * permission, swaps AppContext.Current for a clone whose Project is LAB_PROJECT. It then asks the
 * authorization manager, puts the previous context back, and either throws or hands on to
 * base.Invoke, which logs the call. Because it is an INotReplaceableOperationInvoker, the
 * non-extended branch of ManagedServiceHost leaves it unwrapped.
 */
using System;
using System.ServiceModel.Dispatcher;
using IXVEVO.PC.BL;
using IXVEVO.PC.BL.Authorization;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.Globalization;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Runs the operation only when the business layer's authorization manager grants the
    /// permissions (e.g. "CREATE|UPDATE") on the entity, in the lab project for a lab permission;
    /// otherwise the call fails with PCServiceAuthorizationException.
    /// </summary>
    public class EntitiyPermissionAuthorizationOperationInvoker : OperationInvoker, INotReplaceableOperationInvoker
    {
        public const string LAB_PROJECT = "LAB_PROJECT";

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
            // Enum.Parse takes comma-separated flag names, so '|' becomes ','. For example,
            // "create|update" becomes "create,update", which parses ignoring case to
            // CREATE|UPDATE. An empty string gives null, and an unknown name makes Enum.Parse
            // throw on every call.
            PermissionTypes? permissions = string.IsNullOrEmpty(_permissionToAuthorize)
                ? (PermissionTypes?)null
                : (PermissionTypes)Enum.Parse(typeof(PermissionTypes), _permissionToAuthorize.Replace('|', ','), true);

            AppContext current = AppContext.Current;
            // Without a current context, the lab flag has no effect and the check runs with no
            // context swap.
            bool labContext = _isLabPermission && current != null;
            if (labContext)
            {
                // lab permissions are those of the lab project
                AppContext lab = (AppContext)current.Clone();
                lab.Project = LAB_PROJECT;
                AppContext.Current = lab;
            }
            bool allowed;
            try
            {
                allowed = BLRegistry.Resolve<IAuthorizationManager>().IsAuthorized(_entityName, permissions);
            }
            finally
            {
                if (labContext)
                {
                    // This runs in finally, so the original object is back even when IsAuthorized
                    // throws. That keeps SSOMessageInspector's ReferenceEquals check in
                    // BeforeSendReply matching.
                    AppContext.Current = current;
                }
            }
            if (!allowed)
            {
                throw new PCServiceAuthorizationException(ResourceManager.ExceptionMessages[StringKey.MISSING_REQUIRED_ENTITY_PERMISSION]);
            }
            // The operation itself runs under the original context, not the lab one.
            return base.Invoke(instance, inputs, out outputs);
        }
    }
}
