/*
 * Receives the initialization, termination and polling-failure notifications that ServiceMonitor
 * raises, and exposes the monitor it belongs to.
 */
namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client
{
    internal interface IServiceMonitorListener
    {
        void NotifyServiceMonitorInitialized();

        void NotifyServiceMonitorTerminated();

        void NotifyPollingFailure();

        IServiceMonitor ServiceMonitor { get; }
    }
}
