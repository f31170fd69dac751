/*
 * Finds the Windsor container for a service's extension file through GlobalRegistry. If that
 * container has an IInstanceProvider component registered, that component is used. Otherwise the
 * container is wrapped in ContainerInstanceProvider, which looks up the service object on every
 * call by the type's assembly-qualified name and falls back to Activator. Releasing an instance
 * hands it back to the container and also disposes it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Registry;

namespace IXVEVO.PC.ServiceModel.Instanceation
{
    /// <summary>
    /// Gives a service whose extension file exists an instance provider that takes the service
    /// object from that file's Windsor container: an IInstanceProvider component registered there,
    /// else the service type itself when registered, else a new object of the service type.
    /// </summary>
    public static class InstanceProviderFetcher
    {
        /// <summary>
        /// The text matches OperationInterceptorsCollection's constant, so for the same file both
        /// look up the same registry entry. {0} takes the file name.
        /// </summary>
        private const string DEFUALT_CONFIG_STRING = "Name=WCFExtentions;File={0};Type=1;ConfigInDat=true";
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof(InstanceProviderFetcher));

        public static IInstanceProvider GetIInstanceProvider(string configFileName, Type serviceType)
        {
            _logger.Entry("GetIInstanceProvider");
            IContainer container = GlobalRegistry.Containers[string.Format(DEFUALT_CONFIG_STRING, configFileName)];
            IInstanceProvider provider = null;
            // With a null container, provider stays null and the fallback below gets a null
            // container too.
            if (container != null && container.IsRegistered<IInstanceProvider>())
            {
                provider = container.Resolve<IInstanceProvider>();
            }
            _logger.Exit("GetIInstanceProvider");
            // When the container is null, ContainerInstanceProvider always creates the instance
            // with Activator.
            return provider ?? new ContainerInstanceProvider(container, serviceType);
        }

        private class ContainerInstanceProvider : IInstanceProvider
        {
            private readonly IContainer _container;
            private readonly Type _serviceType;

            public ContainerInstanceProvider(IContainer container, Type serviceType)
            {
                _container = container;
                _serviceType = serviceType;
            }

            public object GetInstance(InstanceContext instanceContext)
            {
                return GetInstance(instanceContext, null);
            }

            public object GetInstance(InstanceContext instanceContext, Message message)
            {
                if (_container != null)
                {
                    try
                    {
                        // The lookup key is the assembly-qualified name string, not the Type, so
                        // the component must be registered under that name.
                        return _container.Resolve(_serviceType.AssemblyQualifiedName);
                    }
                    catch (InvalidOperationException)
                    {
                        // the service type is not registered in the container
                    }
                }
                // This needs a public parameterless constructor, because Activator.CreateInstance
                // throws MissingMethodException otherwise.
                return Activator.CreateInstance(_serviceType);
            }

            public void ReleaseInstance(InstanceContext instanceContext, object instance)
            {
                // Objects made by Activator are also passed to Release whenever a container
                // exists.
                if (_container != null)
                    _container.Release(instance);
                // A disposable instance is disposed here even after the container has released it.
                var disposable = instance as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
        }
    }
}
