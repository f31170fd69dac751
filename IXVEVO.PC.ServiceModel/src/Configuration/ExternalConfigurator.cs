/*
 * Builds WCF bindings from the system.serviceModel section of a separate configuration file
 * instead of the application's own config. The constructor opens that file (located by
 * GetDefaultConfigurationFile when no path is given) and reads two named-pipe timeout overrides
 * from its appSettings. It also keeps the service model section group that every binding getter
 * reads. GetBinding picks the basic HTTP, WS HTTP or named-pipe getter by binding type name. Each
 * getter looks up the requested binding configuration, falls back to a common one, and applies it
 * to a new binding. Helpers compose "{type}_{binding}" configuration names and the path of
 * per-service extension files.
 */
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using IXVEVO.LT.Logger;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.PC.ServiceModel.Configuration
{
    public class ExternalConfigurator
    {
        /// <summary>
        /// The basic HTTP, WS HTTP and named-pipe names are the fallback entries used when a
        /// requested configuration name is absent; IsDefaultBinding compares against the same
        /// three.
        /// </summary>
        public const string BASIC_HTTP_BINDING_CONFIG_NAME = "basicHttpCommon";
        public const string WS_HTTP_BINDING_CONFIG_NAME = "wsHttpCommon";
        public const string NET_NAMED_PIPE_BINDING_CONFIG_NAME = "netNamedPipeCommon";
        public const string BASIC_HTTP_FILE_TRANSFER_BINDING_CONFIG_NAME = "fileTransferCommon";
        public const string WCF_CONFIG_FILE_NAME = "LTWCF.config";
        public const string WCF_CONFIG_PREFIX = "WCF_Config_";


        public const string PROXY_BINDING_CONFIG_NAME = "";
        /// <summary>
        /// Keys in the external file's appSettings; their integer values, in seconds, override the
        /// two timeout fields below.
        /// </summary>
        public const string NAMED_PIPE_POOL_IDLE_TIMEOUT = "NamedPipeConnectionPoolIdleTimeout";
        public const string NAMED_CHANNEL_INIT_TIMEOUT = "NamedPipeChannelInitializationTimeout";

        /// <summary>
        /// Defaults in seconds: 300 gives a five-minute pool idle timeout, 45 the channel
        /// initialization timeout. Being readonly, they can only be overwritten in the constructor.
        /// </summary>
        readonly int _namedPipeConnectionPoolIdleTimeout = 300;
        readonly int _namedPipeChannelInitializationTimeout = 45;

        static readonly ILTLogger _logger = LTLogger.GetLogger(typeof (ExternalConfigurator));
        /// <summary>
        /// Set once in the constructor and read by every binding getter.
        /// </summary>
        readonly ServiceModelSectionGroup _serviceModel;

        /// <summary>
        /// The chosen path may point to a file that does not exist, because
        /// GetDefaultConfigurationFile returns its last candidate when nothing is found.
        /// </summary>
        public ExternalConfigurator() : this(GetDefaultConfigurationFile())
        {
        }

        public ExternalConfigurator(string fullFileName)
        {
            _logger.Debug(string.Format("Using file name: {0}", fullFileName));
            // Mapping the exe configuration to the given file makes later reads come from that
            // file rather than from the running application's config.
            ExeConfigurationFileMap configurationFileMap = new ExeConfigurationFileMap
                                                               {ExeConfigFilename = fullFileName};
                

            System.Configuration.Configuration configuration
                = ConfigurationManager.OpenMappedExeConfiguration(configurationFileMap,
                                                                  ConfigurationUserLevel.None);
            // A missing key keeps the default. A present value is parsed with Convert.ToInt32, so
            // "600" gives a ten-minute idle timeout, and a non-numeric value throws a
            // FormatException out of the constructor.
            if (configuration.AppSettings.Settings[NAMED_PIPE_POOL_IDLE_TIMEOUT] != null)
            {
                _namedPipeConnectionPoolIdleTimeout = Convert.ToInt32(configuration.AppSettings.Settings[NAMED_PIPE_POOL_IDLE_TIMEOUT].Value);
            }
            if (configuration.AppSettings.Settings[NAMED_CHANNEL_INIT_TIMEOUT] != null)
            {
                _namedPipeChannelInitializationTimeout = Convert.ToInt32(configuration.AppSettings.Settings[NAMED_CHANNEL_INIT_TIMEOUT].Value);
            }

            _serviceModel = ServiceModelSectionGroup.GetSectionGroup(configuration);
        }

        /// <summary>
        /// The requested configuration name wins; otherwise the basicHttpCommon entry is used, so
        /// that entry must exist in the file for the fallback to work.
        /// </summary>
        public BasicHttpBinding GetBasicHttpBinding(string bindingConfigurationName, Uri address)
        {
            _logger.Entry(string.Format("GetBasicHttpBinding: {0}", bindingConfigurationName));

            BasicHttpBinding basicHttpBinding = new BasicHttpBinding();
            BasicHttpBindingElement configBinding;
            bool defaultConfiguration = false;
            if (_serviceModel.Bindings.BasicHttpBinding.ContainsKey(bindingConfigurationName))
            {
                configBinding = _serviceModel.Bindings.BasicHttpBinding.Bindings[bindingConfigurationName];
            }
            else
            {
                defaultConfiguration = true;
                configBinding = _serviceModel.Bindings.BasicHttpBinding.Bindings[BASIC_HTTP_BINDING_CONFIG_NAME];
            }
            _logger.Debug(string.Format("Using binding: {0}", configBinding.Name));

            // For an https address, use transport security with no client credential.
            HandleBindingSecurity(address, configBinding, elem =>
            {
                elem.Security.Mode = BasicHttpSecurityMode.Transport;
                elem.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            });

            // Applied after the https handler so the transport security it set on the
            // configuration element is carried into the binding.
            configBinding.ApplyConfiguration(basicHttpBinding);
            if (defaultConfiguration)
            {
                // Maximum reader quotas are applied only on the fallback path and after
                // ApplyConfiguration, overriding whatever quotas the common entry had; a named
                // entry keeps its own quotas.
                basicHttpBinding.ReaderQuotas=System.Xml.XmlDictionaryReaderQuotas.Max;
            }
            _logger.Exit("GetBasicHttpBinding");
            return basicHttpBinding;
        }



        static void HandleBindingSecurity<TBindingElement> (Uri address, TBindingElement bindingElement, Action<TBindingElement> handler)
            where TBindingElement : StandardBindingElement
        {
            const string httpsScheme = "https";

            if (address.Scheme.Equals(httpsScheme, StringComparison.InvariantCultureIgnoreCase))
            {
                handler(bindingElement);
            }
        }

        /// <summary>
        /// Takes no address, so there is no https handling. The result is a CustomBinding, not a
        /// NetNamedPipeBinding, so IsDefaultBinding returns false for it.
        /// </summary>
        public CustomBinding GetNetNamedPipeBinding(string bindingConfigurationName)
        {
            _logger.Entry(string.Format("GetNetNamedPipeBinding: {0}", bindingConfigurationName));

            NetNamedPipeBinding netNamedPipeBinding = new NetNamedPipeBinding();
            NetNamedPipeBindingElement configBinding;
            bool defaultConfiguration = false;

            if (_serviceModel.Bindings.NetNamedPipeBinding.ContainsKey(bindingConfigurationName))
            {
                configBinding = _serviceModel.Bindings.NetNamedPipeBinding.Bindings[bindingConfigurationName];
            }
            else
            {
                defaultConfiguration = true;
                configBinding = _serviceModel.Bindings.NetNamedPipeBinding.Bindings[NET_NAMED_PIPE_BINDING_CONFIG_NAME];
            }
            _logger.Debug(string.Format("Using binding: {0}", configBinding.Name));
            configBinding.ApplyConfiguration(netNamedPipeBinding);
            
            if (defaultConfiguration)
            {
                netNamedPipeBinding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            }
            //currently this is the way to set Pool IdleTimeOuts
            CustomBinding cb = new CustomBinding(netNamedPipeBinding);
            // The timeouts are set on the named-pipe transport element found inside the custom
            // binding, for example 300 seconds becomes an idle timeout of 00:05:00.
            cb.Elements.Find<NamedPipeTransportBindingElement>().ConnectionPoolSettings.IdleTimeout
                = TimeSpan.FromSeconds(_namedPipeConnectionPoolIdleTimeout);
            cb.Elements.Find<NamedPipeTransportBindingElement>().ChannelInitializationTimeout =
                TimeSpan.FromSeconds(_namedPipeChannelInitializationTimeout);
            
            _logger.Exit("GetNetNamedPipeBinding");
            return cb;
        }

        /// <summary>
        /// Uses the same lookup, fallback and quota rules as the basic HTTP getter, with
        /// wsHttpCommon as the fallback. For https, SecurityMode.Transport replaces whatever mode
        /// the configuration named.
        /// </summary>
        public WSHttpBinding GetWSHttpBinding(string bindingConfigurationName, Uri address)
        {
            _logger.Entry(string.Format("GetWSHttpBinding: {0}", bindingConfigurationName));

            WSHttpBinding wsHttpBinding = new WSHttpBinding();
            WSHttpBindingElement configBinding;

            bool defaultConfiguration = false;
            if (_serviceModel.Bindings.WSHttpBinding.ContainsKey(bindingConfigurationName))
            {
                configBinding = _serviceModel.Bindings.WSHttpBinding.Bindings[bindingConfigurationName];
            }
            else
            {
                defaultConfiguration = true;
                configBinding = _serviceModel.Bindings.WSHttpBinding.Bindings[WS_HTTP_BINDING_CONFIG_NAME];
            }
            _logger.Debug(string.Format("Using binding: {0}", configBinding.Name));

            // For an https address, use transport security with no client credential.
            HandleBindingSecurity(address, configBinding, elem =>
                {
                    elem.Security.Mode = SecurityMode.Transport;
                    elem.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                });

            configBinding.ApplyConfiguration(wsHttpBinding);
            if (defaultConfiguration)
            {
                wsHttpBinding.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
            }
            _logger.Exit("GetWSHttpBinding");
            return wsHttpBinding;
        }

        /// <summary>
        /// Only the type's simple name is passed on, so only BasicHttpBinding, WSHttpBinding and
        /// NetNamedPipeBinding yield a binding. Any other type, including a subclass of these,
        /// yields null.
        /// </summary>
        public Binding GetBinding<TBindingType> (string bindingConfigurationName, Uri address)
            where TBindingType : Binding
        {
            _logger.Entry("GetBinding 1");
            Binding binding = GetBinding(typeof(TBindingType).Name, bindingConfigurationName, address);
            _logger.Exit("GetBinding 1");

            return binding;
        }

        public Binding GetBinding(string bindingTypeName, string bindingConfigurationName, Uri address)
        {
            _logger.Entry("GetBinding 2");
            Binding binding=null;
            // Matching is on the exact, case-sensitive type name. An unknown name leaves binding
            // null, which is returned without error.
            switch (bindingTypeName)
            {
                case "BasicHttpBinding":
                    binding=GetBasicHttpBinding(bindingConfigurationName, address);
                    break;
                case "WSHttpBinding":
                    binding=GetWSHttpBinding(bindingConfigurationName, address);
                    break;
                case "NetNamedPipeBinding":
                    binding=GetNetNamedPipeBinding(bindingConfigurationName);
                    break;
            }
            _logger.Exit("GetBinding 2");
            return binding;
        }

        /// <summary>
        /// For example, proxy type OrderClient with WSHttpBinding gives
        /// "OrderClient_WSHttpBinding", the name that the binding getters look up before falling
        /// back to the common entry.
        /// </summary>
        public string GetProxyBindingConfigName<TProxyType, TBindingType>()
            where TBindingType : Binding
        {
            return string.Format("{0}_{1}", typeof (TProxyType).Name, typeof (TBindingType).Name);
        }

        /// <summary>
        /// Uses the proxy's runtime type, so a derived proxy class gets its own configuration name;
        /// a null proxy throws.
        /// </summary>
        public string GetProxyBindingConfigName<TBindingType>(object proxy)
            where TBindingType : Binding
        {
            return string.Format("{0}_{1}", proxy.GetType().Name, typeof (TBindingType).Name);
        }

        /// <summary>
        /// Same "{service}_{binding}" pattern as the proxy names, applied to a service type.
        /// </summary>
        public string GetServiceBindingConfigName(Type serviceType, Type bindingType)
        {
            return string.Format("{0}_{1}", serviceType.Name, bindingType.Name);
        }

        /// <summary>
        /// Only the three standard binding types are recognized, each compared by its Name; any
        /// other binding, including the CustomBinding built for named pipes, yields false.
        /// </summary>
        public  bool IsDefaultBinding(Binding binding)
        {
            if (binding is WSHttpBinding)
            {
                return binding.Name == WS_HTTP_BINDING_CONFIG_NAME;                
            }

            if (binding is NetNamedPipeBinding)
            {
                return binding.Name == NET_NAMED_PIPE_BINDING_CONFIG_NAME;                
            }

            if (binding is BasicHttpBinding)
            {
                return binding.Name == BASIC_HTTP_BINDING_CONFIG_NAME;
            }

            return false;
        }

        #region ServiceExtentions

        public static bool ServiceExtentionsFileExists(Type serviceType)
        {
            return File.Exists(GetServiceExtentionsFilePath(serviceType));
        }

        public static string GetServiceExtentionsFileName(Type serviceType)
        {
            return string.Format("{0}Extention.xml", serviceType.Name);
        }

        public static string GetServiceExtentionsFilePath(Type serviceType)
        {
            // The Dat directory path is joined to the file name by plain concatenation, so it must
            // already end with a directory separator.
            return string.Format(LocalInstallation.GetDatDirectoryPath() + GetServiceExtentionsFileName(serviceType));
        }

        #endregion

        /* Folowing code is responsible for locating LTWCF.config file.
         * Code checks first if it exists in the local Dat folder.
         * if it doesn't exist then it checks if the file exists in the current directory.
         * otherwise checks the folder given in the LTWCF configuration app setting.
         * if all fails then returns the last location checked.
         */
        private static string GetDefaultConfigurationFile()
        {
            // check if file exists in the Dat folder
            string fileName = LocalInstallation.GetDatDirectoryPath() + WCF_CONFIG_FILE_NAME;
            // Same concatenation as for extension files: the Dat path must end with a separator
            // for this check to find the file.
            if (File.Exists(fileName))
                return fileName;

            //try to locate file in the current directory
            fileName = Path.Combine(Environment.CurrentDirectory, WCF_CONFIG_FILE_NAME);
            if (File.Exists(fileName))
                return fileName;

            //try looking for file in the folder given by the LTWCF app setting
            const string LTWCF = "LTWCF";
            // Read from the running application's own config, not the external file being searched
            // for.
            string serviceCommon = ConfigurationManager.AppSettings[LTWCF];
            if (!String.IsNullOrEmpty(serviceCommon))
            {
                fileName = Path.Combine(serviceCommon, WCF_CONFIG_FILE_NAME);
                if (File.Exists(fileName))
                    return fileName;
            }

            //could not locate file anywhere, return the last location checked
            _logger.Error(string.Format("File {0} is missing", WCF_CONFIG_FILE_NAME));
            // If the app setting was empty, this is the current-directory candidate; otherwise it
            // is the path under the app-setting folder.
            return fileName;
        }
    }
}
