using IXVEVO.ALM.Lab.Agent.Common.Util;

namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// The registration configration holds info such as host name and extra message
    /// that are used to register and create a new host on the server
    /// </summary>
    public class RegistrationConfiguration
    {
        private string _hostName;

        public RegistrationConfiguration()
            : this(string.Empty, string.Empty, false)
        {

        }

        public RegistrationConfiguration(string message, string hostName, bool isSilent)
        {
            Message = message;

            // An empty or whitespace name falls back to the machine's host name.
            if (string.IsNullOrWhiteSpace(hostName))
            {
                HostName = HostUtilities.HostName;
            }
            else
            {
                HostName = hostName;
            }

            IsSilent = isSilent;
        }

        /// <summary>
        /// Gets or sets the extra message to send when registrating
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the host name to register
        /// </summary>
        public string HostName
        {
            get
            {
                return _hostName;
            }
            set
            {
                // The host name should always be in lower case
                _hostName = value.ToLower();
            }
        }

        /// <summary>
        /// Should info messages be shown on registration?
        /// </summary>
        public bool IsSilent { get; set; }
    }
}
