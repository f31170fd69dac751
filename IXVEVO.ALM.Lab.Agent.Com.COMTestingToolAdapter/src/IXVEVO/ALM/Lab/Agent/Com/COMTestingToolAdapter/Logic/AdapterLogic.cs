using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using IXVEVO.ALM.Lab.Agent.Com.COMTestingToolAdapter.Exceptions;
using IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.CheckHost;
using IXVEVO.ALM.Lab.Agent.WCF.WCFServiceProxy;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;

using Dorvevia.VersionInfo;

namespace IXVEVO.ALM.Lab.Agent.Com.COMTestingToolAdapter.Logic
{
	/// <summary>
	/// Logic for serving and executing tests and business components and applications with COM Testing tool Adapter.
	/// </summary>
	public class AdapterLogic : ITestingTool
	{
		#region Members
		/// <summary>
		/// Object responsible for formatting the GUI tests/components/applications, communicating with the testing tool and executing them with it.
		/// </summary>
		private ComTestingToolExecutor _testingToolexecutor;
		/// <summary>
		/// Unique identifier for the test execution agent/proxy/testing tool, used to generate files and remote names.
		/// </summary>
		private Guid _testingToolIdentifierKey;
		#endregion

		#region Events
		/// <summary>
		/// The event in which informs that a step has ended and we can update the progress
		/// </summary>
		public event EventHandler<ProgressEventArgs> TestProgress;

		/// <summary>
		/// an event that occur when the run ended
		/// </summary>
		public event EventHandler<RunResultEventArgs> RunEnded;
		#endregion Events
		#region ITestingTool public

		/// <summary>
		/// Runs the test in the specified testingToolnfo.
		/// </summary>
		/// <param name="testingToolnfo">Test's info to run.</param>
		public virtual void Run(ITestTaskInformation testingToolnfo)
		{
			// The executor exists only between ReserveTestingTool and a successful
			// ReleaseTestingTool, so a null here means the caller skipped reservation.
			if (_testingToolexecutor != null)
			{
				// Order matters: the executor is prepared with the task before the additional
				// information is sent and the run starts.
				_testingToolexecutor.InitializeExecutorBeforeExecutingTask(testingToolnfo);
				_testingToolexecutor.SendAdditionalInformation();
				_testingToolexecutor.Run();
			}
			else
			{
				throw new WrongFlowInAdapterException("Run was called before reserving testing tool");
			}
		}

		/// <summary>
		/// Set the context.
		/// </summary>
		/// <param name="contextInfo"> Context info.</param>
		public virtual void SetContextInformation(ContextInfo contextInfo)
		{
			// Only check-host context changes state; any other context type is ignored. This key
			// is what CheckHost later passes to its own executor.
			if (contextInfo is CheckHostContextInfo)
			{
				_testingToolIdentifierKey = (contextInfo as CheckHostContextInfo).RemoteAgentguid;
			}
		}

		/// <summary>
		/// Stops the test.
		/// </summary>
		public virtual void Stop()
		{
			if (_testingToolexecutor != null)
			{
				_testingToolexecutor.Stop();
			}
			else
			{
				throw new WrongFlowInAdapterException("Stop was called before reserving testing tool");
			}
		}

		/// <summary>
		/// Releases the testingTool.
		/// </summary>
		/// <param name="isLastTestInProcess">Is the executed test is the last test in the calling process.</param>
		/// <param name="key">Key used to verify that the correct process is accessing testingTool tool.</param>
		/// <returns>True if the release is successful, false otherwise.</returns>
		public virtual Result ReleaseTestingTool(bool isLastTestInProcess, string key)
		{
			// A failed Release leaves the executor and its event subscriptions in place, so the
			// release can be attempted again.
			Result result;
			if (_testingToolexecutor != null)
			{
				try
				{
					_testingToolexecutor.Release();
					// Cleared only after Release succeeds; clearing also unsubscribes the
					// forwarding handlers.
					ClearComTestingToolExecutor();
					result = new Result(true);
				}
				catch (Exception ex)
				{
					result = new Result(false, String.Format(Exceptions.Messages.CannotReleaseTestingTool, ex));
				}
			}
			else
			{
				// Releasing when nothing is reserved still counts as success, so repeated release
				// calls do not fail.
				return new Result(true, Exceptions.Messages.TestingToolNotReserved);
			}
			return result;
		}

		/// <summary>
		/// make sure the testingTool is ready to run.
		/// </summary>
		/// <param name="key">Key used to verify that the correct process is accessing testingTool tool.</param>
		/// <returns>True if the testing tool is ready, false otherwise.</returns>
		public virtual Result ReserveTestingTool(string key)
		{
			// A second reserve reuses the existing executor and ignores the new key, so the
			// identifier stays the one from the first reservation.
			if (_testingToolexecutor == null)
			{
				// Throws if the key is not a GUID string, before any executor is created.
				_testingToolIdentifierKey = new Guid(key);
				_testingToolexecutor = new ComTestingToolExecutor(_testingToolIdentifierKey);
			}
			// Runs on every reserve, even when the executor already existed, so repeated reserves
			// without a release add the handlers again and each event is forwarded once per
			// subscription.
			RegisterEvents();
			string error;
			// A failed reservation keeps the executor and its subscriptions; only a release clears
			// them.
			return _testingToolexecutor.Reserve(out error) ? new Result(true) : new Result(false, error);
		}

		#endregion

		#region private functions
		/// <summary>
		/// Clear Com TestingTool Executor
		/// </summary>
		private void ClearComTestingToolExecutor()
		{
			if (_testingToolexecutor != null)
			{
				_testingToolexecutor.CleanExecutorAfterExecutingTask();
				UnregisterEvents();
				_testingToolexecutor = null;
			}
		}

		/// <summary>
		/// Register to adapter events
		/// </summary>
		private void RegisterEvents()
		{
			if (_testingToolexecutor != null)
			{
				_testingToolexecutor.RunEnded += SendRunEnded;
				_testingToolexecutor.TestProgress += SendTestProgress;
			}
		}

		/// <summary>
		/// Unregister from adapter events
		/// </summary>
		private void UnregisterEvents()
		{
			if (_testingToolexecutor != null)
			{
				_testingToolexecutor.RunEnded -= SendRunEnded;
				_testingToolexecutor.TestProgress -= SendTestProgress;
			}
		}

		/// <summary>
		/// Sends the test progress.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e">The <see cref="IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events.ProgressEventArgs"/> instance containing the event data.</param>
		private void SendTestProgress(object sender, ProgressEventArgs e)
		{
			//transfer the event to service proxy
			if (TestProgress != null) TestProgress(sender, e);
		}

		/// <summary>
		/// The event in which informs that a run ended with a run result
		/// </summary>
		private void SendRunEnded(object sender, RunResultEventArgs e)
		{
			//transfer the event to service proxy
			if (RunEnded != null) RunEnded(sender, e);
		}

		/// <summary>
		/// Gets the check host result.
		/// </summary>
		/// <param name="checkHostResultXml">The check host result XML.</param>
		/// <returns> result of check host</returns>
		private static Checks GetCheckHostResult(String checkHostResultXml)
		{
			// Any parse or deserialization failure is traced and turned into null, so the caller
			// always gets a result object.
			try
			{
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(Checks));
				using (TextReader reader = new StringReader(checkHostResultXml))
				{
					return (Checks)xmlSerializer.Deserialize(reader);
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError("The Check host result is not valid can't read from it because : {0}", ex);
			}
			return null;
		}
		#endregion private functions

		#region IWCFTestingToolService implementation

		/// <summary>
		/// Checks the Host-AUT connectivity
		/// </summary>
		/// <param name="almServerUrl">ALM server URL to report to</param>
		/// <param name="serverVersion">ALM server version to report to</param>
		/// <returns> Error message</returns>
		public Result CheckHost(string almServerUrl, String serverVersion)
		{
			string checkHostResultXml;
			// A separate executor is created just for the check, so it does not depend on or
			// disturb a reserved executor.
			var execCheckHost = new ComTestingToolExecutor(_testingToolIdentifierKey);
			bool status = execCheckHost.CheckHost(almServerUrl, serverVersion, out checkHostResultXml);

			// Null when the XML cannot be read; the status flag is still returned.
			Checks checkHostResult = GetCheckHostResult(checkHostResultXml);
			return new CheckHostResult(status, checkHostResult);
		}

		#endregion
	}
}
