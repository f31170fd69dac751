/*
 * Configuration section with one setting, the authenticationProvider attribute, read and written
 * through the base element's indexer and returned as a string.
 */
using System.Configuration;

namespace IXVEVO.PC.Rest.Configuration
{
    public class RestSettings : ConfigurationSection
    {
        private const string AUTHENTICATION_PROVIDER_SETTING = "authenticationProvider";

        [ConfigurationProperty(AUTHENTICATION_PROVIDER_SETTING)]
        public string AuthenticationProvider
        {
            get
            {
                return base[AUTHENTICATION_PROVIDER_SETTING].ToString();
            }
            set
            {
                base[AUTHENTICATION_PROVIDER_SETTING] = value;
            }
        }
    }
}
