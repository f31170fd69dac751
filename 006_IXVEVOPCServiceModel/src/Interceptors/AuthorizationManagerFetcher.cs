using System;
using System.Linq;
using System.Reflection;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Registry;
using IXVEVO.PC.ServiceModel.Configuration;
using AppContext = IXVEVO.PC.Security.SSO.AppContext;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Asks the authorization manager of a service: the component keyed "IAuthorizationManager"
    /// (the registry's key for a type) in the service's extension file, i.e. the business layer's
    /// IAuthorizationManager, which this layer does not reference, so its methods are called by
    /// name. Without a manager nothing is allowed.
    /// </summary>
    internal static class AuthorizationManagerFetcher
    {
        public const string AUTHORIZATION_MANAGER_ID = "IAuthorizationManager";
        public const string LAB_PROJECT = "LAB_PROJECT";
        private const string DEFUALT_CONFIG_STRING = "Name=WCFExtentions;File={0};Type=1;ConfigInDat=true";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(AuthorizationManagerFetcher));

        /// <summary>
        /// Calls the manager's method with the given arguments; a string is converted to the
        /// parameter's enum type ("CREATE|UPDATE" gives both flags).
        /// </summary>
        public static bool IsAllowed(object serviceInstance, bool labProject, string methodName, params string[] arguments)
        {
            object manager = GetManager(serviceInstance.GetType());
            if (manager == null)
            {
                _logger.Warn(string.Format("No authorization manager for {0}", serviceInstance.GetType().FullName));
                return false;
            }
            MethodInfo method = manager.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == arguments.Length);
            if (method == null)
            {
                _logger.Error(string.Format("{0} has no method {1}", manager.GetType().FullName, methodName));
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                Type type = Nullable.GetUnderlyingType(parameters[i].ParameterType) ?? parameters[i].ParameterType;
                values[i] = type.IsEnum && arguments[i] != null
                    ? Enum.Parse(type, arguments[i].Replace('|', ','), true)
                    : arguments[i];
            }

            AppContext current = AppContext.Current;
            if (labProject && current != null)
            {
                // lab permissions are those of the lab project
                var labContext = (AppContext)current.Clone();
                labContext.Project = LAB_PROJECT;
                AppContext.Current = labContext;
            }
            try
            {
                return (bool)method.Invoke(manager, values);
            }
            catch (TargetInvocationException ex)
            {
                throw ex.InnerException;
            }
            finally
            {
                if (labProject && current != null)
                    AppContext.Current = current;
            }
        }

        private static object GetManager(Type serviceType)
        {
            if (!ExternalConfigurator.ServiceExtentionsFileExists(serviceType))
                return null;
            IContainer container = GlobalRegistry.Containers[string.Format(DEFUALT_CONFIG_STRING,
                ExternalConfigurator.GetServiceExtentionsFileName(serviceType))];
            if (container == null)
                return null;
            try
            {
                return container.Resolve<object>(AUTHORIZATION_MANAGER_ID);
            }
            catch (InvalidOperationException ex)
            {
                _logger.Warn("Authorization manager is not registered", ex);
                return null;
            }
        }
    }
}
