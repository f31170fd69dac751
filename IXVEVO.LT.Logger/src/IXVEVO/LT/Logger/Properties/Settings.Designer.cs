namespace IXVEVO.LT.Logger.Properties
{
    /// <summary>
    /// Where the logger finds its configurator and its log4net file (under the install's dat folder).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LTLogger.config")]
        public string ConfigurationFileName
        {
            get { return ((string)(this["ConfigurationFileName"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IXVEVO.LT.Logger")]
        public string ConfiguratorAssembly
        {
            get { return ((string)(this["ConfiguratorAssembly"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Culture=neutral, PublicKeyToken=null")]
        public string ConfiguratorAssemblyAdditionalInfo
        {
            get { return ((string)(this["ConfiguratorAssemblyAdditionalInfo"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IXVEVO.LT.Logger.DefaultConfigurator")]
        public string ConfiguratorType
        {
            get { return ((string)(this["ConfiguratorType"])); }
        }
    }
}
