using System.Collections;
using Castle.MicroKernel;

namespace IXVEVO.PC.Registry
{
	///	<summary>
	/// This interface provides a weakly typed wrapper around the various methods 
	/// required to resolve types via some sort of service registry.
	///	</summary>
	/// <remarks>
	/// This allows us to to isolate ourselves from any strong references to a registry
	/// implementation. 
	/// </remarks>
	public interface IContainer
    {
		object Resolve(string serviceType);
        T Resolve<T>();
        T Resolve<T>(string name);
        /// <summary>
        /// The init method is invoked only when resolution yields a non-null instance.
        /// </summary>
        T Resolve<T>(string initMethodName, params object[] parameters) where T : class;
        T ResolveArguments<T>(IDictionary arguments);
        T ResolveArguments<T>(object argumentsAsAnonymousType);
        T ResolveArguments<T>(string key, object argumentsAsAnonymousType);
		object ResolveArguments(string serviceType, IDictionary arguments);
        object ResolveArguments(string serviceType, object argumentsAsAnonymousType);

        /// <summary>
        /// Names the component after instance.ToString().
        /// </summary>
        void RegisterInstance<TInterface>(TInterface instance);
        void RegisterInstance<TInterface>(string name, TInterface instance);
        void RegisterType<TFrom, TTo>(LifeTimeBehavior lifeTimeBehavior) where TTo : class, TFrom;
        bool IsRegistered<T>();
        /// <summary>
        /// Drops every registration by replacing the underlying container.
        /// </summary>
        void Clear();
        void Release(object instance);
    }
}
