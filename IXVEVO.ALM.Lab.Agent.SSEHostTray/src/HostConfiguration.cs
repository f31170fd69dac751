/*
 * Holds one RegistrationConfiguration created with its defaults: an empty message,
 * HostUtilities.HostName lowercased, and not silent. SilentExecuter then fills it from the
 * command-line switches.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.Common.Util;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// This class holds the registration configuration
    /// </summary>
    internal class HostConfiguration
    {
        private readonly RegistrationConfiguration _registrationConfiguration;

        public RegistrationConfiguration RegistrationConfiguration
        {
            get { return _registrationConfiguration; }
        }

        public HostConfiguration()
        {
            _registrationConfiguration = new RegistrationConfiguration();
        }
    }
}
