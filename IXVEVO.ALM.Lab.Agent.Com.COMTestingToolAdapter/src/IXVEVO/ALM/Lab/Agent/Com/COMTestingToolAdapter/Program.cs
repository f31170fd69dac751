/*
 * Hosts the adapter logic in a testing tool service and allows only one running instance, enforced
 * through a named mutex. Main launches the service, announces readiness, then blocks on a shared
 * auto-reset event. OnClientDisconnected sets that event for any termination reason other than a
 * remote disconnect, so Main disposes the service and ends.
 */
using System;
using System.Diagnostics;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.Com.COMTestingToolAdapter.Logic;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolService;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolAdapter
{
	class Program
	{
		static AutoResetEvent _resetEvent = new AutoResetEvent(false);

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			bool isFirstInstance;
			// isFirstInstance is true only when this call created the named mutex.
			using (new Mutex(true, "ComTestingToolAdapter", out isFirstInstance))
			{
				if (isFirstInstance)
				{

					LoggerProvider.StartListener();

					using (TestingToolService adapterService = new TestingToolService(new AdapterLogic(), true))
					{
						adapterService.DisconnectedEvent += OnClientDisconnected;
						string error;
						if (!adapterService.TryLaunch(out error))
						{
							Trace.TraceInformation("Couldn't launch adapter service- {0} .Shutting down", error);
							// Exits with -1 at once, so Main never waits on the reset event.
							Environment.Exit(-1);
						}

						adapterService.NotifyServiceReadiness();

						//wait for service disconnect
						_resetEvent.WaitOne();
					}
				}
				else
				{
					Trace.TraceInformation("There is another ComTestingToolAdapter running , can't allow multiple executables. ");
					var currentProcess = Process.GetCurrentProcess();
					// A second instance kills itself instead of returning normally.
					currentProcess.Kill();
				}
			}
		}

		private static void OnClientDisconnected(object sender, ServiceDisconnectedEventArgs e)
		{
			//terminate the adapter when the client is not gracefully closed
			if (!e.TerminationReason.Equals(ServiceCommunicationTerminationReasons.RemoteDisconnect))
			{
				Trace.TraceInformation("Client disconnected unexpectedly shutting down, Termination reason: " + e.TerminationReason);
				_resetEvent.Set();
			}
		}
	}
}
