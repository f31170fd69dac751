/*
 * Holds credentials for an outgoing web proxy. They are either given directly or built as a
 * NetworkCredential from user name, password and domain, and the property returns them unchanged.
 */
using System.Net;
using System.Security.Authentication;

namespace IXVEVO.PC.Rest.Configuration
{
    public class ExternalProxySettings
    {
        private ICredentials _networkCredentials;

        public ExternalProxySettings(ICredentials credentials)
        {
            _networkCredentials = credentials;
        }

        public ExternalProxySettings(string userName, string password, string domain)
        {
            _networkCredentials = new NetworkCredential(userName, password, domain);
        }

        public ICredentials ProxyNetworkCredential
        {
            get
            {
                return _networkCredentials;
            }
        }
    }
}
