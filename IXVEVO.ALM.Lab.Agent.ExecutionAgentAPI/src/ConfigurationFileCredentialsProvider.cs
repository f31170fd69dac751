using System.Configuration;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    /// <summary>
    /// This class provides the act credentials, obtained from inside the config file.
    /// This provider is convenient when the host is started from a known user. 
    /// </summary>
    public static class ConfigurationFileCredentialsProvider
    {
        /// <summary>
        /// Reads the "HostConfig" section on every call; throws NullReferenceException if the
        /// section is missing, and InvalidCastException if it is not an SSEHostConfiguration.
        /// </summary>
        public static SSEInteractiveSessionCredentials GetCredentials()
        {
            SSEHostConfiguration hostConfiguration = (SSEHostConfiguration)ConfigurationManager.GetSection("HostConfig");

            return new SSEInteractiveSessionCredentials(hostConfiguration.HostUserName, hostConfiguration.HostPassword,
                hostConfiguration.HostDomain);
        }
    }
}
