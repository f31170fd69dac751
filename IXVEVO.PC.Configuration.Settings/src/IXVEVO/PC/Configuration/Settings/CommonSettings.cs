/*
 * Exposes three string settings shared across modules, each read and written through the base
 * indexer under a constant key that its ConfigurationProperty attribute also uses; getters return
 * the stored value via ToString.
 */
using System.Configuration;

namespace IXVEVO.PC.Configuration.Settings
{
    /// <summary>
    /// This class encapsulates common settings that are shared across modules.
    /// </summary>
    public class CommonSettings : CommonSettingsBase
    {
        /// <summary>
        /// Each key is used by both the attribute and the indexer, so changing one string renames
        /// the setting everywhere.
        /// </summary>
        private const string GROUP = "group";
        private const string IS_SYS_LOCKED = "is_sys_locked";
        private const string REST_REQUEST_TIMEOUT = "restRequestTimeout";

        [ConfigurationProperty(REST_REQUEST_TIMEOUT)]
        public string RestRequestTimeout
        {
            get { return base[REST_REQUEST_TIMEOUT].ToString(); }
            // A null value throws, since ToString is called before storing.
            set { base[REST_REQUEST_TIMEOUT] = value.ToString(); }
        }

        /// <summary>
        /// Product Group string
        /// </summary>
        [ConfigurationProperty(GROUP)]
        public string Group
        {
            get { return base[GROUP].ToString(); }
            set { base[GROUP] = value.ToString(); }
        }

        /// <summary>
        /// Device locking status.
        /// </summary>
        [ConfigurationProperty(IS_SYS_LOCKED)]
        public string IsSysLocked
        {
            get { return base[IS_SYS_LOCKED].ToString(); }
            set { base[IS_SYS_LOCKED] = value.ToString(); }
        }
    }
}
