using System;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.ConnectionProvider;

namespace IXVEVO.ALM.Lab.Agent.RemoteService
{
    /// <summary>
    /// The lab agent's service: its start builds the execution manager from the server address and
    /// domain of the HostConfig section and starts it (after-reboot report, then polling), its stop
    /// stops it, and a Windows session change goes on to it.
    /// </summary>
    public class RemoteService : ServiceBase
    {
        private ExecutionManager.ExecutionManager.ExecutionManager _executionManager;

        public RemoteService()
        {
            ServiceName = string.IsNullOrEmpty(HostUtilities.ServiceName) ? HostUtilities.GenerateServiceName(null) : HostUtilities.ServiceName;
            CanStop = true;
            CanShutdown = true;
            CanHandleSessionChangeEvent = true;
        }

        protected override void OnStart(string[] args)
        {
            // A service starts in the system folder; the agent reads ExecutionManager.xml from
            // the current folder, which is the service's own.
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(RemoteService).Assembly.Location);

            SSEHostConfiguration hostConfiguration = HostUtilities.HostConfiguration;
            var connectionDetails = new ConnectionDetails
            {
                AlmUri = hostConfiguration.AlmUri,
                DomainName = hostConfiguration.AlmDomain
            };

            _executionManager = new ExecutionManager.ExecutionManager.ExecutionManager(connectionDetails, hostConfiguration.HostUserName, hostConfiguration.EnableAutoLogon);
            _executionManager.Start();
            Trace.TraceInformation("{0} started for {1}, domain {2}", ServiceName, connectionDetails.AlmUri, connectionDetails.DomainName);
        }

        protected override void OnStop()
        {
            StopExecutionManager();
        }

        protected override void OnShutdown()
        {
            StopExecutionManager();
        }

        protected override void OnSessionChange(SessionChangeDescription changeDescription)
        {
            if (_executionManager != null)
            {
                _executionManager.OnSessionChange(changeDescription);
            }
        }

        private void StopExecutionManager()
        {
            if (_executionManager != null)
            {
                _executionManager.Stop();
                _executionManager.Dispose();
                _executionManager = null;
                Trace.TraceInformation("{0} stopped", ServiceName);
            }
        }
    }
}
