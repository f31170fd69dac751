/*
 * Creates an interface proxy with no target, so every call of a TInterface method goes to the
 * interceptor that GetRestProxyGenerator returns. When that interceptor is a
 * RestCommandsGenerator, it is first given TClass, so that command attributes are read from
 * TClass's implementing methods.
 */
using Castle.DynamicProxy;

namespace IXVEVO.PC.Rest
{
    /// <summary>
    /// Makes a TInterface whose calls are REST commands, as the methods of TClass describe them
    /// (see RestCommandsGenerator).
    /// </summary>
    public class RestCommandProxyHelper<TInterface, TClass> where TClass : TInterface
    {
        /// <summary>
        /// Static, so there is one generator per closed generic type, shared by every helper of
        /// that type.
        /// </summary>
        private static readonly ProxyGenerator _proxyGenerator = new ProxyGenerator();

        public TInterface CreateProxy(RestProxySettings settings)
        {
            IInterceptor interceptor = GetRestProxyGenerator(settings);
            RestCommandsGenerator commandsGenerator = interceptor as RestCommandsGenerator;
            if (commandsGenerator != null)
            {
                commandsGenerator.ImplementationType = typeof(TClass);
            }
            return (TInterface)_proxyGenerator.CreateInterfaceProxyWithoutTarget(typeof(TInterface), interceptor);
        }

        /// <summary>
        /// An override may return any interceptor; only a RestCommandsGenerator, or a subclass of
        /// it, gets ImplementationType set.
        /// </summary>
        protected virtual IInterceptor GetRestProxyGenerator(RestProxySettings restSettings)
        {
            return new RestCommandsGenerator(restSettings);
        }
    }
}
