/*
 * Gives configuration sections user and password string properties. Both are stored in the
 * section's property bag under the names in the two constants.
 */
using System.Configuration;

namespace IXVEVO.PC.Configuration
{
    public class CommonSettingsBase : ConfigurationSection
    {
        [ConfigurationProperty("user")]
        public string User
        {
            get
            {
                return this[USER].ToString(); 
            }
            set
            {
                this[USER] = value.ToString();
            }
        }

        [ConfigurationProperty("password")]
        public string Password
        {
            get
            {
                return this[PASSWORD].ToString();
            }
            set
            {
                this[PASSWORD] = value.ToString();
            }
        }

        /// <summary>
        /// These must equal the names in the ConfigurationProperty attributes, because the indexer
        /// looks up properties by that name.
        /// </summary>
        private const string USER = "user";
        private const string PASSWORD = "password"; 

    }
}
