namespace IXVEVO.PC.BL.Hosts
{
    /// <summary>
    /// Contains data for host reboot
    /// </summary>
    public interface IRebootHostData
    {
        /// <summary>
        /// Reason of the failure
        /// </summary>
        string FailureReason { get; set; }
    }
}
