namespace IXVEVO.PC.BL.Commands
{
    /// <summary>
    /// Contains info abut replaced hosts
    /// </summary>
    public interface IReplaceHost
    {
        /// <summary>
        /// Gets failed host Ids
        /// </summary>
        /// <value>
        /// comma separated failed host ids
        /// </value>
        string FailedHostIds { get; set; }

        /// <summary>
        /// Gets successfully validated and created host ids
        /// </summary>
        /// <value>
        /// comma separated created host ids
        /// </value>
        string OkHostIds { get; set; }

        /// <summary>
        /// Hosts status can be updated in Host Management service
        /// </summary>
        bool ChangeHostStatus { get; set; }
    }
}
