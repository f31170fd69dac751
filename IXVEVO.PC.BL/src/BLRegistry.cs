using System.Collections;
using System.Configuration;
using System.IO;
using IXVEVO.PC.Common.Configuration;
using IXVEVO.PC.Registry;

namespace IXVEVO.PC.BL
{
    /// <summary>
    /// Process-wide access point to the service container, which is built lazily from an XML
    /// configuration file on first use.
    /// </summary>
    public static class BLRegistry
    {
        #region Fields

        private static readonly object _lockObject = new object();
        private const string FILE_NAME = "IXVEVO.PC.BL.xml";
        private static string _configurationLocation;
        private static IContainer _container;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Can only be set before the container is built; setting it afterwards throws because the
        /// location would have no effect.
        /// </summary>
        public static string ConfigurationLocation
        {
            set
            {
                if (_container != null)
                {
                    throw new ConfigurationErrorsException("Service Registry already configured");
                }
                _configurationLocation = value;
            }
        }

        private static IContainer Container
        {
            get
            {
                // Every access runs Validate, so the first resolve call builds the container.
                Validate();
                return _container;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        ///  Returns if the container has been configured
        /// </summary>
        public static bool IsConfigured()
        {
            return _container != null;
        }

        /// <summary>
        /// Resolve instance of type T
        /// </summary>
        /// <typeparam name="T">Type to resolve</typeparam>
        /// <returns>Resolve instance of type T</returns>
        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// Resolve instance of type T
        /// </summary>
        /// <typeparam name="T">Type to resolve</typeparam>
        /// <param name="arguments">
        /// Arguments as a dictionary of argument names and values
        /// </param>
        /// <returns>Resolve instance of type T</returns>
        public static T Resolve<T>(IDictionary arguments)
        {
            return Container.ResolveArguments<T>(arguments);
        }

        /// <summary>
        /// Resolve instance of type T
        /// </summary>
        /// <typeparam name="T">Type to resolve</typeparam>
        /// <param name="argumentsAsAnonymousType">
        /// Arguments as anonymous obejct optional
        /// format example: new { newRecord = true, numOfNewAsset = 5 }
        /// </param>
        /// <returns>Resolve instance of type T</returns>
        public static T Resolve<T>(object argumentsAsAnonymousType)
        {
            return Container.ResolveArguments<T>(argumentsAsAnonymousType);
        }

        /// <summary>
        /// Resolve by type
        /// </summary>
        /// <param name="entityBLType">entity BL type</param>
        /// <returns></returns>
        public static object Resolve(System.Type entityBLType)
        {
            // Calls the parameterless generic Resolve through reflection so a runtime Type can be
            // resolved. The empty parameter list picks that overload from the several Resolve
            // methods.
            var type = typeof(BLRegistry);
            System.Reflection.MethodInfo method = type.GetMethod("Resolve", new System.Type[0]);
            System.Reflection.MethodInfo genericMethod = method.MakeGenericMethod(entityBLType);
            return genericMethod.Invoke(null, null);
        }

        /// <summary>
        ///  Returns an instance of given Name
        /// </summary>
        public static T Resolve<T>(string name)
        {
            return Container.Resolve<T>(name);
        }

        /// <summary>
        /// Resolve by type
        /// </summary>
        /// <param name="entityBLType">entity BL type</param>
        /// <returns></returns>
        public static object Resolve(string entityBLType)
        {
            // Type.GetType returns null for a name it cannot find, and MakeGenericMethod fails
            // when given null.
            var entityType = System.Type.GetType(entityBLType);
            return Resolve(entityType);
        }

        /// <summary>
        /// Double-checked locking, so only one thread builds the container and later calls skip the
        /// lock.
        /// </summary>
        private static void Validate()
        {
            if (_container == null)
            {
                lock (_lockObject)
                {
                    if (_container == null)
                    {
                        // default resource 
                        if (_configurationLocation == null)
                        {
                            // With no configured location, the file is expected in the
                            // installation's data directory.
                            _configurationLocation = LocalInstallation.GetDatDirectoryPath() + FILE_NAME;
                        }

                        // If the chosen file does not exist, the bare file name is used instead,
                        // which resolves against the current working directory.
                        if (!File.Exists(_configurationLocation))
                        {
                            _configurationLocation = FILE_NAME;
                        }
                        _container = ContainerFactory.Create(_configurationLocation);
                    }
                }
            }
        }

        #endregion Methods
    }
}
