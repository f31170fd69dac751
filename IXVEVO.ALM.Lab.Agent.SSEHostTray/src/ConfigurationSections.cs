namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// Names of the sections of the agent's configuration file.
    /// </summary>
    internal static class ConfigurationSections
    {
        internal enum SectionsEnum
        {
            LogConfig
        }
    }
}
