/*
 * Declares a provider that chooses a configuration source for each section type T and forwards
 * section lookup, app settings access and saving to it. ConfigurationProvider keys these sources
 * by T's full name.
 */
using System.Configuration;

namespace IXVEVO.PC.Configuration
{
    public interface IConfigurationProvider
    {
        #region Public methods and properties
        T GetConfigurationSection<T>() where T : ConfigurationSection;
        T GetConfigurationSection<T>(string name) where T : ConfigurationSection;

        IConfiguration GetConfiguration<T>() where T : ConfigurationSection;

        AppSettingsWrapper GetConfigurationAppSettings<T>() where T : ConfigurationSection;
 
        void Save<T>() where T : ConfigurationSection;
        #endregion
    }
}
