using System;
using System.Configuration;

namespace IXVEVO.PC.BL.Server
{
    /// <summary>
    /// Provides access to server's configuration settings
    /// </summary>
    public class ServerSettings: ConfigurationSection
    {
        /// <summary>
        /// Attribute names as they appear in the config file; renaming one breaks reading existing
        /// configuration.
        /// </summary>
        private const string PCS_INTERNAL_URL = "internalUrl";
        private const string QCS_EXTERNAL_URL = "externalUrl";
        private const string QCS_INTERNAL_URL = "qcUrl";
        private const string UNIQUE_ID = "uniqueId";
        
        /// <summary>
        /// Gets and sets the value for the Internal Url attribute
        /// </summary>
        [ConfigurationProperty(PCS_INTERNAL_URL)]
        public string InternalUrl
        {
            get
            {
                // ToString throws NullReferenceException if the attribute has no value and no
                // default is declared.
                return this[PCS_INTERNAL_URL].ToString();
            }
            set
            {
                this[PCS_INTERNAL_URL] = value;
            }
        }
        /// <summary>
        /// Gets and sets the value for the External Url attribute
        /// </summary>
        [ConfigurationProperty(QCS_EXTERNAL_URL)]
        public string ExternalUrl
        {
            get
            {
                return this[QCS_EXTERNAL_URL].ToString();
            }
            set
            {
                this[QCS_EXTERNAL_URL] = value;
            }
        }
        /// <summary>
        /// Gets and sets the value for the QC Url attribute
        /// </summary>
        [ConfigurationProperty(QCS_INTERNAL_URL)]
        public string QCUrl
        {
            get
            {
                return this[QCS_INTERNAL_URL].ToString();
            }
            set
            {
                this[QCS_INTERNAL_URL] = value;
            }
        }

        /// <summary>
        /// Stored as a string attribute and parsed on every read, so a missing or malformed value
        /// throws when read.
        /// </summary>
        [ConfigurationProperty(UNIQUE_ID)]
        public Guid UniqueId
        {
            get
            {
                // new Guid(string) accepts the usual formats (hyphenated, braced, 32 digits) and
                // throws FormatException otherwise.
                return new Guid((string)(this[UNIQUE_ID]).ToString());
            }
            set
            {
                // Written back in the default hyphenated form, which the getter can parse again.
                this[UNIQUE_ID] = value.ToString();
            }
        }
    }
}
