/*
 * Receives the lifecycle and idle-timeout events from an IClientMonitor, as well as the remote
 * side's begin, end, connected and disconnected messages, with the polling settings passed on. It
 * also exposes the monitor it belongs to.
 */
namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service
{
    internal interface IClientMonitorListener
    {
        void NotifyClientMonitorInitialized();

        void NotifyClientMonitorTerminated();

        void NotifyRemoteServiceBeginCommunication(bool pollingEnabled, double pollingInterval);

        void NotifyRemoteServiceEndCommunication();

        void NotifyRemoteServiceConnected();

        void NotifyRemoteServiceDisconnected();

        void NotifyIdleTimeout();

        IClientMonitor ClientMonitor { get; }
    }
}
