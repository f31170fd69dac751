namespace IXVEVO.PC.BL.Hosts
{
    /// <summary>
    /// Contains data for online check
    /// </summary>
    public interface ICheckHostData
    {
        /// <summary>
        /// Url to ping in diagnostics
        /// </summary>
        string UrlToPing { get; set; }
    }
}
