/*
 * Tests the WCF plumbing between an agent and a testing tool over net.tcp. The agent side is a
 * non-public WCFCommandExecuter, created by reflection and wrapped in a Castle interface proxy, so
 * calls on IAsyncTestingToolService become commands sent to the tool. The tool side is a
 * WCFCommandReceiver intercepting a proxy around a RecordingTestingTool, hosted in a singleton
 * ServiceHost; asynchronous ends return through a separate response address. Both sides'
 * connectivity trackers are driven by hand and observed through Listener's wait handles and
 * counter. Other tests cover command faults, readiness signalling by semaphore, connecting to an
 * uninstalled tool, and TestingToolService's connect/disconnect handshake against recording
 * trackers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Castle.DynamicProxy;
using Castle.DynamicProxy.Generators;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Events;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Enum;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Exceptions;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Behavior;
using IXVEVO.ALM.Lab.Agent.WCF.WCFInfrastructure.Common;
using IXVEVO.ALM.Lab.Agent.WCF.WCFClientProxy;
using IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolService;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// A testing tool that records what the agent asks of it.
    /// </summary>
    public class RecordingTestingTool : ITestingTool
    {
        /// <summary>
        /// Set from the agent's SetContextInformation call; the first test reads its ActivatorName
        /// to prove the call reached the tool.
        /// </summary>
        public ContextInfo Context;
        public bool Stopped;
        public event EventHandler<ProgressEventArgs> TestProgress;
        public event EventHandler<RunResultEventArgs> RunEnded;
        public void Run(ITestTaskInformation testingToolnfo) { }
        public void SetContextInformation(ContextInfo contextInfo) { Context = contextInfo; }
        /// <summary>
        /// Read after the asynchronous Stop ends, to confirm the command ran on the tool before its
        /// end came back.
        /// </summary>
        public void Stop() { Stopped = true; }
        /// <summary>
        /// Host checks, reservation and release always report success.
        /// </summary>
        public Result CheckHost(string almServerUrl, string serverVersion) { return new Result(true); }
        public Result ReleaseTestingTool(bool isLastTestInProcess, string key) { return new Result(true); }
        public Result ReserveTestingTool(string key) { return new Result(true); }
    }

    /// <summary>
    /// The agent service as the agent hosts it.
    /// </summary>
    public class RecordingAgentService : IWCFAgentService
    {
        public event EventHandler<ProgressEventArgs> OnTestProgress;
        public event EventHandler<RunResultEventArgs> OnRunEnded;
        /// <summary>
        /// Passed to BaseWcfClient in the not-installed test as the agent-side service type.
        /// </summary>
        public virtual void TestProgress(ProgressEventArgs args) { }
        public virtual void RunEnded(RunResultEventArgs args) { }
    }

    /// <summary>
    /// The agent's view of the tool: the contract plus the AsyncX forms the executer maps onto it.
    /// </summary>
    public interface IAsyncTestingToolService : IWCFTestingToolService
    {
        /// <summary>
        /// The executer maps AsyncStop onto the contract's Stop and reports the end to the callback
        /// when the reply returns through the receiver.
        /// </summary>
        void AsyncStop(CallBackActionEnded callBack);
        /// <summary>
        /// Has no counterpart in IWCFTestingToolService; the executer refuses it with
        /// MethodNotImplemented.
        /// </summary>
        void AsyncUnknown(CallBackActionEnded callBack);
    }

    public class WcfPlumbingTests
    {
        /// <summary>
        /// Listens on both ends: the tool's side begins and ends tracking its client as the
        /// service's listener does; the agent's side counts commands that could not be sent.
        /// </summary>
        private class Listener : IClientConnectivityTrackerListener, IServiceConnectivityTrackerListener
        {
            /// <summary>
            /// Began and Ended are set by the tool's side; PollingFailed is set by the agent's side
            /// when its polls fail.
            /// </summary>
            public readonly ManualResetEvent Began = new ManualResetEvent(false);
            public readonly ManualResetEvent Ended = new ManualResetEvent(false);
            public readonly ManualResetEvent PollingFailed = new ManualResetEvent(false);
            /// <summary>
            /// Incremented only by OnCommandUnavailable; the test reads it right after the failing
            /// call returns.
            /// </summary>
            public int CommandsUnavailable;
            public void OnClientTrackerInitialized(IClientConnectivityTracker sender) { }
            public void OnClientTrackerTerminated(IClientConnectivityTracker sender) { }
            public void OnRemoteServiceBeginCommunication(IClientConnectivityTracker sender, bool pollingEnabled, double pollingInterval)
            {
                // Answers the agent's begin with polling disabled on this side at the same
                // interval, then marks the client up. The first test checks Began with WaitOne(0),
                // so this completes before the agent's BeginCommunication returns.
                sender.BeginCommunication(false, pollingInterval);
                sender.InformClientUp();
                Began.Set();
            }
            /// <summary>
            /// Marks the client down before signalling, so a test waiting on Ended sees the tracker
            /// already updated.
            /// </summary>
            public void OnRemoteServiceEndCommunication(IClientConnectivityTracker sender) { sender.InformClientDown(); Ended.Set(); }
            public void OnRemoteServiceConnected(IClientConnectivityTracker sender) { }
            public void OnRemoteServiceDisconnected(IClientConnectivityTracker sender) { }
            public void OnClientIdleTimeout(IClientConnectivityTracker sender) { }
            public void OnCallbackUnavailable(IClientConnectivityTracker sender) { }
            public void OnServiceTrackerInitialized(IServiceConnectivityTracker sender) { }
            public void OnServiceTrackerTerminated(IServiceConnectivityTracker sender) { }
            public void OnPollingFailure(IServiceConnectivityTracker sender) { PollingFailed.Set(); }
            public void OnCommandUnavailable(IServiceConnectivityTracker sender) { CommandsUnavailable++; }
        }

        // The executer and receiver are built on net.tcp here: Mono cannot carry a net.pipe call.
        private static readonly NetTcpBinding Tcp = new NetTcpBinding(SecurityMode.None);

        private static string TcpAddress(string contract)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return string.Format("net.tcp://127.0.0.1:{0}/{1}/{2}/0", port, Guid.NewGuid().ToString("N"), contract);
        }

        private static object CreateInternal(Type type, params object[] arguments)
        {
            // NonPublic lets Activator reach constructors of types the test cannot name directly;
            // the arguments must match one constructor's parameters in order.
            return Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, arguments, null);
        }

        private static IAsyncTestingToolService CreateAgentProxy(string toolAddress, string responseAddress, Listener listener, out IServiceConnectivityTracker tracker)
        {
            // The executer type is looked up by name in the assembly of ServiceActionResponse;
            // "`1" is the CLR name suffix for one generic parameter, closed here over the tool
            // contract.
            Type executerType = typeof(ServiceActionResponse).Assembly
                .GetType("IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Client.WCFCommandExecuter`1")
                .MakeGenericType(typeof(IWCFTestingToolService));
            // Arguments: a side name, the net.tcp binding, the tool's endpoint and the address
            // where the tool sends asynchronous ends.
            var executer = CreateInternal(executerType, "Agent", Tcp, new EndpointAddress(toolAddress), responseAddress);
            // The same object serves as the tracker and, below, as the proxy's interceptor, so
            // tracker state decides whether a command can be sent.
            tracker = (IServiceConnectivityTracker)executer;
            tracker.Init(listener);
            // A proxy without a target passes every call on the interface, including the AsyncX
            // methods, to the executer's Intercept.
            return (IAsyncTestingToolService)ProxyGeneratorProvider.GetProxyGenerator()
                .CreateInterfaceProxyWithoutTarget(typeof(IAsyncTestingToolService), (IInterceptor)executer);
        }

        /// <summary>
        /// The tool's side as ServiceApplicationProxyFactory and ManagedServiceHost build it.
        /// </summary>
        private static ServiceHost HostTool(ITestingTool tool, Listener toolListener, string toolAddress, string responseAddress, out IDisposable receiver)
        {
            // The receiver gets the agent's response address, where it returns the ends of
            // asynchronous commands.
            object commandReceiver = CreateInternal(typeof(ServiceActionResponse).Assembly.GetType("IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Service.WCFCommandReceiver"),
                "Tool", Tcp, new EndpointAddress(responseAddress), null);
            receiver = (IDisposable)commandReceiver;
            ((IClientConnectivityTracker)commandReceiver).Init(toolListener);
            // Keeps Castle from copying ServiceContractAttribute onto the generated proxy class,
            // so the hosted contracts come only from the interfaces the endpoints name.
            AttributesToAvoidReplicating.Add<ServiceContractAttribute>();
            // The proxy implements both contracts and forwards each call through the receiver to
            // the tool.
            object served = ProxyGeneratorProvider.GetProxyGenerator().CreateInterfaceProxyWithTarget(
                typeof(IWCFTestingToolService), new[] { typeof(IBaseWCFService) }, tool, (IInterceptor)commandReceiver);
            // Hosting an object instance requires single instance mode in WCF; without the next
            // line Open throws.
            var host = new ServiceHost(served);
            host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
            host.AddServiceEndpoint(typeof(IWCFTestingToolService), Tcp, toolAddress);
            // toolAddress ends in /0, so the base endpoint sits at
            // .../IWCFTestingToolService/0IBaseWCFService.
            host.AddServiceEndpoint(typeof(IBaseWCFService), Tcp, toolAddress + "IBaseWCFService");
            // Runs after both AddServiceEndpoint calls, so both endpoints get the incoming
            // behavior and the contract behavior.
            foreach (var endpoint in host.Description.Endpoints)
            {
                endpoint.Behaviors.Add(new EndPoinBehavior("Tool", CommunicationDirection.Incomming));
                endpoint.Contract.Behaviors.Add(new ContractBehavior("Tool"));
            }
            host.Open();
            return host;
        }

        [Fact]
        public void AgentCallsTheToolAndReceivesEachEndThroughTheReceiver()
        {
            LoggerProvider.StartListener();
            string toolAddress = TcpAddress("IWCFTestingToolService");
            string responseAddress = TcpAddress("IServiceActionResponse");
            var tool = new RecordingTestingTool();
            var toolListener = new Listener();
            IDisposable receiver;
            ServiceHost host = HostTool(tool, toolListener, toolAddress, responseAddress, out receiver);
            IServiceConnectivityTracker tracker;
            IAsyncTestingToolService proxy = CreateAgentProxy(toolAddress, responseAddress, new Listener(), out tracker);
            try
            {
                // Polling is disabled here; the 60000 interval is passed to the tool, whose
                // listener echoes it back.
                tracker.BeginCommunication(false, 60000);
                // WaitOne(0) does not wait, so it passes only if the tool side began during the
                // BeginCommunication call.
                Assert.True(toolListener.Began.WaitOne(0));
                // The executer refuses commands until the service is marked up, so this must
                // precede the first call.
                tracker.InformServiceUp();

                // A synchronous call: once it returns, the tool has already stored the context.
                proxy.SetContextInformation(new ContextInfo("ALM Agent"));
                Assert.Equal("ALM Agent", tool.Context.ActivatorName);

                var ended = new ManualResetEvent(false);
                ActionEventArgs end = null;
                // Returns before Stop completes; the callback runs when the end arrives through
                // the receiver at the response address.
                proxy.AsyncStop((sender, args) => { end = args; ended.Set(); });
                Assert.True(ended.WaitOne(30000));
                Assert.Null(end.Error);
                Assert.True(tool.Stopped);

                // Ending communication from the agent must reach the tool's listener before
                // returning, which WaitOne(0) checks.
                tracker.EndCommunication();
                Assert.True(toolListener.Ended.WaitOne(0));
            }
            finally
            {
                ((IDisposable)tracker).Dispose();
                host.Abort();
                receiver.Dispose();
            }
        }

        [Fact]
        public void ExecuterMonitorReportsAToolThatStopsAnsweringItsPolls()
        {
            LoggerProvider.StartListener();
            string toolAddress = TcpAddress("IWCFTestingToolService");
            string responseAddress = TcpAddress("IServiceActionResponse");
            IDisposable receiver;
            ServiceHost host = HostTool(new RecordingTestingTool(), new Listener(), toolAddress, responseAddress, out receiver);
            var agentListener = new Listener();
            IServiceConnectivityTracker tracker;
            CreateAgentProxy(toolAddress, responseAddress, agentListener, out tracker);
            try
            {
                // Polling is enabled with an interval of 300, far shorter than the first test's
                // 60000, so failed polls show up within the 30-second wait.
                tracker.BeginCommunication(true, 300);
                tracker.InformServiceUp();
                tracker.StartTrackingServiceConnectivity();
                // Aborting the tool host makes the next polls fail, which should reach the agent
                // listener's OnPollingFailure.
                host.Abort();

                Assert.True(agentListener.PollingFailed.WaitOne(30000));
                // No command requests remain pending on the agent side after the polling failure.
                Assert.Equal(0, tracker.PendingRequestCount);
            }
            finally
            {
                ((IDisposable)tracker).Dispose();
                receiver.Dispose();
            }
        }

        [Fact]
        public void ExecuterRefusesWhatItCannotSendWithItsFaultCause()
        {
            LoggerProvider.StartListener();
            var listener = new Listener();
            IServiceConnectivityTracker tracker;
            // Nothing listens at the tool's address.
            IAsyncTestingToolService proxy = CreateAgentProxy(TcpAddress("IWCFTestingToolService"), TcpAddress("IServiceActionResponse"), listener, out tracker);
            try
            {
                // Before InformServiceUp the executer refuses without sending, with
                // ServicaUnavailable, and does not notify the listener.
                var down = Assert.Throws<CommandExecutorException>(() => proxy.Stop());
                Assert.Equal(CommandExecutorFaultCauses.ServicaUnavailable, down.FaultCause);
                Assert.Equal(0, listener.CommandsUnavailable);

                // Once marked up, the executer tries to send; the failed send gives
                // CommunicationFaulted, counts as not a service exception and notifies the
                // listener once.
                tracker.InformServiceUp();
                var unreachable = Assert.Throws<CommandExecutorException>(() => proxy.Stop());
                Assert.Equal(CommandExecutorFaultCauses.CommunicationFaulted, unreachable.FaultCause);
                Assert.False(unreachable.IsServiceException);
                Assert.Equal(1, listener.CommandsUnavailable);
                Assert.Equal(0, tracker.PendingRequestCount);

                // The method name has no contract counterpart, so the fault cause is
                // MethodNotImplemented.
                var unknown = Assert.Throws<CommandExecutorException>(() => proxy.AsyncUnknown(null));
                Assert.Equal(CommandExecutorFaultCauses.MethodNotImplemented, unknown.FaultCause);
            }
            finally
            {
                ((IDisposable)tracker).Dispose();
            }
        }

        [Fact]
        public void ToolSignalsReadinessOnTheSemaphoreItsLauncherWaitsOn()
        {
            using (var service = new TestingToolService(new RecordingTestingTool(), true))
            {
                service.NotifyServiceReadiness();
                // Opens the semaphore from the tool's executable name, the "Launcher" role and
                // this session. WaitOne(0) succeeds only if NotifyServiceReadiness released it.
                using (var semaphore = Utilities.CreateProcessSemaphore(Utilities.GetTestingToolExeName(Application.ExecutablePath), "Launcher", Process.GetCurrentProcess().SessionId))
                {
                    Assert.True(semaphore.WaitOne(0));
                }
            }
        }

        [Fact]
        public void AgentCannotConnectToAToolThatIsNotInstalled()
        {
            // A new GUID and no options, with RecordingAgentService as the agent's callback type.
            using (var client = new BaseWcfClient<IAsyncTestingToolService, IWCFTestingToolService, IWCFAgentService, RecordingAgentService>(Guid.NewGuid(), null))
            {
                // Expected to fail with the not-installed flag set and leave the client
                // disconnected.
                var notInstalled = Assert.Throws<ServiceHostInitException>(() => client.Connect(true, "http://127.0.0.1/qcbin", null));
                Assert.True(notInstalled.IsServiceNotInstalled);
                Assert.False(client.IsConnected);
            }
            new ServiceApplicationProxyFactory().Dispose();   // a failed connect disposes a factory that made no proxy
        }

        /// <summary>
        /// Stands for the receiver and the executer the tool's service builds, recording what the
        /// handshake tells them.
        /// </summary>
        private class RecordingTracker : IClientConnectivityTracker, IServiceConnectivityTracker
        {
            /// <summary>
            /// The handshake may record from other threads, hence the lock around every access.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            private void Record(string call) { lock (Calls) Calls.Add(call); }
            public bool Recorded(string call) { lock (Calls) return Calls.Contains(call); }
            public void Init(IClientConnectivityTrackerListener listener) { }
            public void Init(IServiceConnectivityTrackerListener listener) { }
            public void BeginCommunication(bool enable, double interval) { Record("Begin"); }
            public void EndCommunication() { Record("End"); }
            public void ApproveConnected() { Record("ApproveConnected"); }
            public void ApproveDisconnected() { Record("ApproveDisconnected"); }
            public void StartTrackingClientConnectivity() { }
            public void StopTrackingClientConnectivity() { }
            public void StartTrackingServiceConnectivity() { }
            public void StopTrackingServiceConnectivity() { }
            public void InformClientDown() { Record("ClientDown"); }
            public void InformClientUp() { Record("ClientUp"); }
            public void InformServiceDown() { Record("ServiceDown"); }
            public void InformServiceUp() { Record("ServiceUp"); }
            /// <summary>
            /// Fixed values: the service only needs the calls recorded, not tracker state.
            /// </summary>
            public double IdleInterval { get { return 0; } }
            public bool IsClientAlive { get { return false; } }
            public bool IdleEnabled { get { return false; } }
            public bool IsInitialized { get { return true; } }
            public int PendingReplyCount { get { return 0; } }
            public bool IsServiceAlive { get { return false; } }
            public bool PollingEnabled { get { return false; } }
            public double PollingInterval { get { return 0; } }
            public int PendingRequestCount { get { return 0; } }
        }

        /// <summary>
        /// Each row names a TestingToolService handler that ends the link and the termination
        /// reason DisconnectedEvent must carry.
        /// </summary>
        [Theory]
        [InlineData("OnRemoteServiceEndCommunication", ServiceCommunicationTerminationReasons.RemoteDisconnect)]
        [InlineData("OnPollingFailure", ServiceCommunicationTerminationReasons.PollingFailure)]
        [InlineData("OnClientIdleTimeout", ServiceCommunicationTerminationReasons.IdleTimeout)]
        [InlineData("OnCommandUnavailable", ServiceCommunicationTerminationReasons.RequestFailure)]
        [InlineData("OnCallbackUnavailable", ServiceCommunicationTerminationReasons.RequestCallbackFailure)]
        public void ToolServiceHandshakesAndEndsTheLinkOnceWithItsReason(string ending, ServiceCommunicationTerminationReasons reason)
        {
            using (var service = new TestingToolService(new RecordingTestingTool(), true))
            {
                var client = new RecordingTracker();
                var agent = new RecordingTracker();
                var connected = new ManualResetEvent(false);
                var disconnected = new ManualResetEvent(false);
                var reasons = new List<ServiceCommunicationTerminationReasons>();
                service.ConnectedEvent += (sender, e) => connected.Set();
                service.DisconnectedEvent += (sender, e) => { lock (reasons) reasons.Add(e.TerminationReason); disconnected.Set(); };
                // Registers the recording trackers as the receiver and the executer the service
                // will drive.
                service.OnClientTrackerInitialized(client);
                service.OnServiceTrackerInitialized(agent);

                service.OnRemoteServiceBeginCommunication(client, true, 60000);
                Assert.True(connected.WaitOne(10000));
                // ApproveConnected may be recorded after ConnectedEvent fires, so this polls for
                // up to 10 seconds.
                Assert.True(SpinWait.SpinUntil(() => agent.Recorded("ApproveConnected"), 10000));
                Assert.True(service.IsConnected);
                Assert.True(client.Recorded("ClientUp") && agent.Recorded("ServiceUp"));

                MethodInfo end = typeof(TestingToolService).GetMethod(ending);
                // Each handler named in the rows takes only the sender, so null is the only
                // argument.
                end.Invoke(service, new object[] { null });
                Assert.True(disconnected.WaitOne(10000));
                // Calling the same handler again must not raise a second disconnect; the sleep
                // gives a duplicate event time to show up before Assert.Single.
                end.Invoke(service, new object[] { null });
                Thread.Sleep(200);

                Assert.False(service.IsConnected);
                Assert.Equal(reason, Assert.Single(reasons));
                Assert.True(client.Recorded("ClientDown") && agent.Recorded("ServiceDown"));
            }
        }
    }
}
