namespace IXVEVO.ALM.Lab.Agent.SSEHostTray
{
    /// <summary>
    /// What an elevated copy of the tray does for the copy that started it (passed as the third
    /// part of "rerun=&lt;map name&gt;:&lt;size&gt;:&lt;action&gt;").
    /// </summary>
    public enum ElevatedReRunAction
    {
        None = 0,
        Ok,
        RegisterHost,
        StartService,
        StopService
    }
}
