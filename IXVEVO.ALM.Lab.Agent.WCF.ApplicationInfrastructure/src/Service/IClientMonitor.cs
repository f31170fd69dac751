/*
 * Service-side counterpart of IServiceMonitor. It tracks a client's liveness and its pending
 * replies, and its Receive methods and IsAlive take the same arguments as the IBaseWCFService
 * calls that ServiceMonitor sends.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service
{
    internal interface IClientMonitor : IDisposable
    {
        void Init(IClientMonitorListener listener);

        void StartCommunication(bool enableIdle, double idleInterval);

        void StopCommunication();

        void StartMonitorClient();

        void StopMonitorClient();

        bool TryBeginReply();

        bool TryEndReply();

        void InformClientDown();

        void InformClientUp();

        void IsAlive();

        void ReceiveBeginConnection(bool pollingEnabled, double pollingInterval);

        void ReceiveEndConnection();

        void ReceiveConnected();

        void ReceiveDisconnected();

        double IdleInterval { get; }

        bool IdleEnabled { get; }

        bool IsClientAlive { get; }

        bool IsInitialized { get; }

        int PendingReplyCount { get; }
    }
}
