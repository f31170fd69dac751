/*
 * Declares one configuration source: typed section lookup, with or without an explicit section
 * name, access to its app settings, and saving changes back.
 */
using System.Configuration;

namespace IXVEVO.PC.Configuration
{
    public interface IConfiguration
    {
        #region Public methods and properties
        T GetSection<T>() where T : ConfigurationSection;
        T GetSection<T>(string name) where T : ConfigurationSection;

        AppSettingsWrapper AppSettings { // in app.config, configuration.AppSettings, not an AppSetting class
            get;
        }

        void Save();
        #endregion
    }
}
