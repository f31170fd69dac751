/*
 * Adapts a Castle Windsor container to IContainer: one constructor loads components from a
 * configuration file, the other starts empty with a no-tracking release policy. Resolve and
 * ResolveArguments look up services by generic type, by a type name string given to Type.GetType,
 * by component name, or with constructor arguments given as a dictionary or an anonymous object,
 * which become Windsor Arguments. Activation failures go through TryExtractException so that the
 * component's own constructor exception reaches the caller. RegisterType and RegisterInstance add
 * components at runtime, Clear swaps in an empty container, and Release hands instances back to
 * Windsor.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Configuration;
using Castle.Windsor;
using Castle.Windsor.Configuration;
using Castle.Windsor.Configuration.Interpreters;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel;
using Castle.Core;
using Castle.MicroKernel.Releasers;
using IXVEVO.LT.Logger;
using Component = Castle.MicroKernel.Registration.Component;
using ComponentActivator = Castle.MicroKernel.ComponentActivator;

namespace IXVEVO.PC.Registry
{
    /// <summary>
    /// Implements IContainer with Castle Windsor.
    /// </summary>
    public class WindsorContainerWrapper : IContainer
    {
        /// <summary>
        /// Every public member reads this field when called, so once Clear replaces it, later calls
        /// use the new, empty container.
        /// </summary>
        private WindsorContainer _container;
        /// <summary>
        /// Configure builds a container from the file only while this is false; the file
        /// constructor leaves it false until then.
        /// </summary>
        private bool _isConfigured;
        private static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (WindsorContainerWrapper));

        /// <summary>
        /// A missing file throws ConfigurationErrorsException, and Windsor's errors while reading
        /// the file also propagate; ContainersCollection catches both and records the config string
        /// as bad.
        /// </summary>
        public WindsorContainerWrapper(string configurationFile)
        {
            Configure(configurationFile);
        }

        /// <summary>
        /// Only this constructor and Clear set NoTrackingReleasePolicy; a container built from a
        /// file keeps Windsor's default release policy.
        /// </summary>
        public WindsorContainerWrapper()
        {
            _isConfigured = true;
            _container = new WindsorContainer();
            // With no tracking, the container keeps no references to resolved instances, so
            // Release has nothing to clean up for it.
            _container.Kernel.ReleasePolicy = new NoTrackingReleasePolicy();
           
        }
        #region Public

        /// <summary>
        /// If the name does not load, Type.GetType returns null and the container call fails with
        /// its own exception.
        /// </summary>
        public object Resolve(string serviceType)
        {
            try
            {
                // For types outside the calling assembly and mscorlib, the string must be
                // assembly-qualified for Type.GetType to find it.
                Type type = Type.GetType(serviceType);
                return _container.Resolve(type);
            }
            catch (ComponentNotFoundException e)
            {
                throw new InvalidOperationException(string.Format("Failed to resolve type: {0}", serviceType), e);
            }
            catch (ComponentActivator.ComponentActivatorException exception)
            {

                // Rethrowing this way replaces the stack trace of the exception that is thrown.
                throw TryExtractException(exception);
            }
        }

        public T Resolve<T>()
        {
            try
            {
                // Exceptions of other types from Windsor pass through unwrapped.
                return _container.Resolve<T>();
            }
            catch (ComponentNotFoundException e)
            {
                throw new InvalidOperationException(string.Format("Failed to resolve type: {0}", typeof(T).FullName), e);
            }
            catch (ComponentActivator.ComponentActivatorException exception)
            {
                
                throw TryExtractException(exception);
            }
        }
        
        /// <summary>
        /// Unlike the other overloads, any failure is logged and wrapped in
        /// InvalidOperationException.
        /// </summary>
        public T Resolve<T>(string name)
        {
            _logger.Entry("Resolve");
            if (_logger.IsDebugEnabled())
            {
                _logger.Debug(string.Format("Resolving type: {0}", typeof (T).FullName));
            }
            T resolvedObject;
            try
            {
                // The name is a component name, such as one given to RegisterInstance or in the
                // configuration file, not a type name.
                resolvedObject = (_container.Resolve<T>(name));
            }
            catch (Exception e)
            {
                _logger.Error(e);
                throw new InvalidOperationException("Failed to resolve type: " + typeof (T).FullName, e);
            }
            if (_logger.IsDebugEnabled())
            {
                // A null result would throw here, but only when debug logging is on.
                _logger.Debug(string.Format("Type resolved to : {0}", resolvedObject.GetType().FullName));
            }
            _logger.Exit("Resolve");
            return resolvedObject;
        }

        public T ResolveArguments<T>(IDictionary arguments)
        {
            try
            {
                // Unlike Resolve, ComponentNotFoundException is not caught here, so Windsor's own
                // exception reaches the caller.
                return _container.Resolve<T>(ToArguments(arguments));
            }
            catch (ComponentActivator.ComponentActivatorException exception)
            {
                throw TryExtractException(exception);
            }
        }

        public T ResolveArguments<T>(object argumentsAsAnonymousType)
        {
            try
            {
                // Arguments.FromProperties turns each public property of the anonymous object into
                // an argument keyed by the property name, e.g. new { timeout = 5 } supplies a
                // constructor parameter named timeout.
                return _container.Resolve<T>(Arguments.FromProperties(argumentsAsAnonymousType));
            }
            catch (ComponentActivator.ComponentActivatorException exception)
            {
                throw TryExtractException(exception);
            }
        }
        
        public T ResolveArguments<T>(string key, object argumentsAsAnonymousType)
        {
            try
            {
                return _container.Resolve<T>(key, Arguments.FromProperties(argumentsAsAnonymousType));
            }
            catch (ComponentActivator.ComponentActivatorException exception)
            {
                throw TryExtractException(exception);
            }
        }

        /// <summary>
        /// Same rules as ResolveArguments&lt;T&gt;(IDictionary), but the service type comes from a
        /// name string loaded with Type.GetType.
        /// </summary>
        public object ResolveArguments(string serviceType, IDictionary arguments)
        {
            try
            {
                Type type = Type.GetType(serviceType);
                return _container.Resolve(type, ToArguments(arguments));
            }
            catch (ComponentActivator.ComponentActivatorException exception)
            {
                throw TryExtractException(exception);
            }
        }

        public object ResolveArguments(string serviceType, object argumentsAsAnonymousType)
        {
            try
            {
                Type type = Type.GetType(serviceType);
                return _container.Resolve(type, Arguments.FromProperties(argumentsAsAnonymousType));
            }
            catch (ComponentActivator.ComponentActivatorException exception)
            {
                throw TryExtractException(exception);
            }
        }
        
        /// <summary>
        /// Resolves without a name, then calls the named public or non-public instance method
        /// through reflection; a failing init method is logged and rethrown.
        /// </summary>
        public T Resolve<T>(string initMethodName, params object[] parameters) where T : class
        {
            // Not-found and activation failures get the same wrapping and unwrapping as the
            // parameterless Resolve<T>.
            T resolvedInstance = Resolve<T>();
            if (resolvedInstance != null)
            {
                InvokeInitMethod<T>(resolvedInstance, initMethodName, parameters);   
            }

            return resolvedInstance;
        }

        public void RegisterInstance<TInterface>(string name, TInterface instance)
        {
            // Windsor rejects a second component with the same name.
            _container.Register(Component.For(typeof(TInterface)).Named(name).Instance(instance));
        }

        public void RegisterType<TFrom, TTo>(LifeTimeBehavior lifeTimeBehavior) where TTo : class, TFrom
        {
            LifestyleType lifestyle;
            switch(lifeTimeBehavior)
            {
                case LifeTimeBehavior.Singleton:
                    lifestyle = LifestyleType.Singleton;
                    break;
                case LifeTimeBehavior.External:
                    // External maps to a scoped (per-web-request) lifestyle.
                    lifestyle = LifestyleType.Scoped;
                    break;
                case LifeTimeBehavior.Transient:
                    lifestyle = LifestyleType.Transient;
                    break;
                // Undefined leaves the lifestyle to Windsor's default.
                default:
                    lifestyle = LifestyleType.Undefined;
                    break;
            }
            // TFrom is the service type and TTo the implementation created for it; the constraint
            // guarantees that TTo can be assigned to TFrom.
            _container.Register((Component.For(typeof(TFrom)).ImplementedBy<TTo>()).LifeStyle.Is(lifestyle));
        }

        public bool IsRegistered<T>()
        {
            // Looks up by service type.
            return _container.Kernel.HasComponent(typeof(T));
        }

        public void Clear()
        {
            // The replacement keeps the no-tracking release policy but loses every registration.
            _container = new WindsorContainer();
            // Objects resolved from the old container are not released by this swap.
            _container.Kernel.ReleasePolicy = new NoTrackingReleasePolicy();
        }

        public void Release(object instance)
        {
            // With the no-tracking policy, Windsor holds no reference to release; for a file-built
            // container the default policy decides.
            _container.Release(instance);
        }

        #endregion
        #region Private

        private void Configure(string configurationFile)
        {
            _logger.Entry("Configure");
          
            // Throws before the configured check, so a missing file always fails construction.
            if (!(File.Exists(configurationFile)))
            {
                throw new ConfigurationErrorsException("File " + configurationFile + " is missing");
            }

            // When reached from the file constructor, this flag is always false, so the file is
            // always loaded.
            if (!_isConfigured)
            {
                _container = new WindsorContainer(configurationFile);
                _logger.Debug("Container was configured with file " + configurationFile);
                _isConfigured = true;
            }
            _logger.Exit("Configure");
        }

        private static Arguments ToArguments(IDictionary arguments)
        {
            var result = new Arguments();
            // Keys are copied as given: Windsor matches string keys to constructor parameter names
            // and Type keys to parameter types. A null dictionary throws here, since foreach needs
            // an enumerable.
            foreach (DictionaryEntry entry in arguments)
            {
                result.Add(entry.Key, entry.Value);
            }
            return result;
        }

        private static void InvokeInitMethod<T>(T resolvedInstance, string initMethodName, object[] parameters)
        {
            Type type = resolvedInstance.GetType();

            _logger.Debug(string.Format("Initializing using method: {0}", initMethodName));
            try
            {
                // Static is included in the flags, so a static method with that name is found as
                // well. A missing method or one whose parameters do not match the given arguments
                // throws, and an exception raised by the method itself arrives wrapped in
                // TargetInvocationException.
                type.InvokeMember(initMethodName, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static, null, resolvedInstance, parameters);
            }
            catch (Exception e)
            {
                _logger.Error("Failed to invoke init method", e);
                throw;
            }
            
        }
        
        /// <summary>
        /// Unwraps activator -&gt; TargetInvocationException -&gt; constructor exception so callers
        /// see what the component threw; other chains come back unchanged.
        /// </summary>
        private static Exception TryExtractException(Exception exception)
        {
            // Exceptions without at least two inner levels are returned unchanged by the next
            // check.
            if (exception == null) throw new ArgumentNullException("exception");


            // Example: ComponentActivatorException → TargetInvocationException →
            // InvalidCastException returns the InvalidCastException. ComponentActivatorException →
            // ArgumentException → X returns the original activator exception, and so does an
            // activator exception with only one inner exception.
            if (exception.InnerException == null || exception.InnerException.InnerException == null)
                return exception;

            Exception actualException;

            if (exception.InnerException is TargetInvocationException)
            {
                actualException = exception.InnerException.InnerException;
            }
            else
            {
                actualException = exception;
            }
            return actualException;
        }
        #endregion
        public void RegisterInstance<TInterface>(TInterface instance)
        {
            // The instance's ToString() becomes its component name, so two instances with equal
            // text collide and a null instance throws.
            _container.Kernel.Register(Component.For(typeof(TInterface)).Named(instance.ToString()).Instance(instance));
        }
    }
}
