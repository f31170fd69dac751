using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace IXVEVO.ALM.Lab.Agent.WCF.Common.Configuration
{
    /// <summary>
    /// Utility functions for communication configuration.
    /// </summary>
    public static class ConfigurationUtilities
    {
        /// <summary>
        /// Default value for polling, components that need a different state set it through DefaultPollingEnabled.
        /// </summary>
        private static bool _defaultPollingEnabled = true;

        /// <summary>
        /// Gets/Sets value describing the default value for polling, this value is used when new objects are created in this process.
        /// </summary>
        public static bool DefaultPollingEnabled
        {
            get { return _defaultPollingEnabled; }
            set
            {
                // This is a process-wide static. Changing it affects only objects created after
                // the change.
                _defaultPollingEnabled = value;
            }
        }

        /// <summary>
        /// Generates a WCF service address for a given parameters.
        /// </summary>
        /// <typeparam name="TServiceInterface"></typeparam>
        /// <param name="uniqueIdentifier"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public static string GetServiceAddress<TServiceInterface>(string uniqueIdentifier, int sessionId)
        {
            return GetServiceAddress(uniqueIdentifier, typeof (TServiceInterface), sessionId);
        }

        /// <summary>
        /// Generates a WCF service address for a given parameters.
        /// </summary>
        /// <param name="uniqueIdentifier"></param>
        /// <param name="serviceInterface"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public static string GetServiceAddress(string uniqueIdentifier, Type serviceInterface, int sessionId)
        {
            return string.Format("{0}://localhost/{1}/{2}/{3}", ServiceUriSchema, uniqueIdentifier, serviceInterface.Name, sessionId);
        }

        /// <summary>
        /// Generates a WCF Mex service address for a given parameters.
        /// </summary>
        /// <param name="uniqueIdentifier"></param>
        /// <param name="serviceInterface"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public static string GetMetadataExchangeServiceAddress(string uniqueIdentifier, Type serviceInterface, int sessionId)
        {
            return string.Format("{0}://localhost/{1}/{2}-{3}/{4}", ServiceUriSchema, uniqueIdentifier, typeof (IMetadataExchange).Name, serviceInterface.Name, sessionId);
        }

        /// <summary>
        /// Gets a WCF binding for testing tool communication.
        /// </summary>
        public static Binding TestingToolBinding
        {
            get
            {
                // Each get builds a new binding, so a caller can change the one it receives
                // without affecting other callers.
                var pipeBinding = new NetNamedPipeBinding();
                // Only the string-content quota is raised, so long string arguments are not
                // rejected. All other reader quotas keep their defaults.
                pipeBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;

                return pipeBinding;
            }
        }

        /// <summary>
        /// Generates a response service name.
        /// </summary>
        /// <param name="serviceInterface">Service interface type.</param>
        /// <param name="testingToolExe">Testing tool exe name.</param>
        /// <returns>Response service name.</returns>
        public static string GetResponseServiceUniqueIdentifier(Type serviceInterface, string testingToolExe)
        {
            // For example, (IFoo, "tool.exe") gives "IFoo-tool.exe".
            return serviceInterface.Name + "-" + testingToolExe;
        }

        /// <summary>
        /// Creates unique address using a test tool name.
        /// </summary>
        /// <param name="testingToolExeName">Test tool name</param>
        /// <returns>A unique address for the test tool.</returns>
        public static string CreateUniqueAddress(string testingToolExeName, int testingToolProcessId = -1)
        {
            // The value -1 means no process id was given. For example, ("tool.exe", 42) gives
            // "tool.exe_42", while ("tool.exe") gives "tool.exe".
            if(testingToolProcessId != -1){
                return testingToolExeName + "_" + testingToolProcessId;
            }
            return testingToolExeName;
        }

        /// <summary>
        /// Gets the URI schema of the WCF service (net.pipe).
        /// </summary>
        private static string ServiceUriSchema
        {
            get { return Uri.UriSchemeNetPipe; }
        }
    }
}
