/*
 * Contract for rebooting the host, aborting a pending reboot, and setting the wait in seconds
 * before rebooting.
 */
namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.HostRebootExecuter
{
    public interface IHostRebootExecuter
    {
        void RebootHost();

        void AbortReboot();

        int WaitBofreRebootSeconds { get; set; }
    }
}
