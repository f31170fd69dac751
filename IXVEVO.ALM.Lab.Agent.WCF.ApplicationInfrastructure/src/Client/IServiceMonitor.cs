/*
 * Client-side contract for tracking a remote service's liveness. ServiceMonitor implements it by
 * sending connection handshakes, counting in-flight requests with TryBeginRequest and
 * TryEndRequest, and polling the service while idle.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client
{
    internal interface IServiceMonitor : IDisposable
    {
        void Init(IServiceMonitorListener listener);

        void StartCommunication(bool enablePolling, double pollingInterval);

        void StopCommunication();

        void ConfirmConnect();

        void ConfirmDisconnect();

        void StartMonitorService();

        void StopMonitorService();

        void InformServiceDown();

        void InformServiceUp();

        bool TryBeginRequest();

        bool TryEndRequest();

        double PollingInterval { get; }

        bool PollingEnabled { get; }

        bool IsServiceAlive { get; }

        bool IsInitialized { get; }

        int PendingRequestCount { get; }
    }
}
