/*
 * Exercises the COM adapter logic and the testing-tool communicator against RemoteAgent, which the
 * constructor registers and Dispose unregisters, so each test gets its own registration. The
 * adapter tests keep the order reserve, run, optional stop, then release. They check both the
 * raised events (TestProgress, RunEnded) and the lock state that RemoteAgent.LockOwner exposes.
 * Runs end on another thread, so each test waits, for up to 20 seconds, on a ManualResetEvent that
 * its RunEnded handler sets. RemoteAgent.RunDuration is static shared state, and Dispose puts back
 * the value captured when the test instance was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.Com.COMTestingToolAdapter.Exceptions;
using IXVEVO.ALM.Lab.Agent.Com.COMTestingToolAdapter.Logic;
using IXVEVO.ALM.Lab.Agent.Com.COMTestingToolCommunicator;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.CheckHost;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using TestingToolRemoteAgent;
using Xunit;
using AgentProgresses = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Progresses;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The COM adapter (001) and communicator (009) against the remote agent stand-in, registered
    /// under its CLSID for the length of each test.
    /// </summary>
    public class ComAdapterTests : IDisposable
    {
        /// <summary>
        /// Kept as text because ReserveTestingTool and ReleaseTestingTool take the key as a string;
        /// a string that is not a GUID throws FormatException, as the refusal test shows.
        /// </summary>
        static readonly string Clsid = RemoteAgent.Clsid.ToString();
        /// <summary>
        /// Captured before any test changes it; xUnit builds one instance per test, so Dispose
        /// restores whatever a test such as the stop test lengthened.
        /// </summary>
        readonly TimeSpan _runDuration = RemoteAgent.RunDuration;

        public ComAdapterTests()
        {
            // Runs before Register, so the listener is up before any adapter or communicator in
            // the test is built.
            LoggerProvider.StartListener();
            RemoteAgent.Register();
        }

        public void Dispose()
        {
            // The duration is restored before Unregister, so it is reset even if unregistering
            // throws.
            RemoteAgent.RunDuration = _runDuration;
            RemoteAgent.Unregister();
        }

        static TestTaskInformation Task()
        {
            // The one task every run uses; its TestName is what the progress check later expects
            // inside "Running Login flow".
            return new TestTaskInformation { TestType = "QUICKTEST_TEST", TestName = "Login flow", TestSetPath = @"Root\Sets", TestSetName = "Smoke", ALMServerURL = "http://127.0.0.1:8080/qcbin" };
        }

        [Fact]
        public void AdapterReservesRunsToTheEndAndReleases()
        {
            var adapter = new AdapterLogic();
            var progress = new List<TaskProgress>();
            RunResult result = null;
            // Set by the RunEnded handler after it stores result, so the test thread reads result
            // only once WaitOne has returned true.
            var ended = new ManualResetEvent(false);
            // Additions are locked because the event may be raised on a thread other than the
            // test's.
            adapter.TestProgress += (s, e) => { lock (progress) progress.Add(e.TaskProgress); };
            adapter.RunEnded += (s, e) => { result = e.Result; ended.Set(); };

            Result reserved = adapter.ReserveTestingTool(Clsid);
            Assert.True(reserved.IsSucess, reserved.Message);
            // A successful reservation takes the agent's lock, seen here as a non-null LockOwner.
            Assert.NotNull(RemoteAgent.LockOwner);
            adapter.Run(Task());
            Assert.True(ended.WaitOne(20000), "no end");
            Assert.Equal(Results.Succeeded, result.RunResultStatus);
            Assert.Contains(progress, p => p.Progress == AgentProgresses.LogicalRunning && p.ProgressDescription == "Running Login flow");
            // The last progress carries the same RunId as the end result, which ties the progress
            // stream to this run.
            Assert.Equal(result.RunId, progress.Last().RunId);

            Result released = adapter.ReleaseTestingTool(true, Clsid);
            Assert.True(released.IsSucess, released.Message);
            Assert.Null(RemoteAgent.LockOwner);
            // Releasing a second time is not an error: it succeeds with a message saying nothing
            // is reserved.
            Result again = adapter.ReleaseTestingTool(true, Clsid);
            Assert.True(again.IsSucess);
            Assert.Equal("The testing tool is not reserved.", again.Message);
        }

        [Fact]
        public void AdapterStopEndsTheRunAsStopped()
        {
            // Lengthened to a minute so the run is still going when Stop is called; Dispose
            // restores the default.
            RemoteAgent.RunDuration = TimeSpan.FromMinutes(1);
            var adapter = new AdapterLogic();
            RunResult result = null;
            var ended = new ManualResetEvent(false);
            adapter.RunEnded += (s, e) => { result = e.Result; ended.Set(); };
            Assert.True(adapter.ReserveTestingTool(Clsid).IsSucess);
            try
            {
                adapter.Run(Task());
                // Stop comes straight after Run, so the end must report Stopped long before the
                // minute is up.
                adapter.Stop();
                Assert.True(ended.WaitOne(20000));
                Assert.Equal(Results.Stopped, result.RunResultStatus);
            }
            finally
            {
                // Released in finally so a failed assert does not leave the agent locked.
                adapter.ReleaseTestingTool(true, Clsid);
            }
        }

        // Out of order, a second reserver of a locked host, a key that is no GUID, an agent that is
        // not registered.
        [Fact]
        public void AdapterRefusesWrongFlowsLockedHostsAndUnknownAgents()
        {
            var adapter = new AdapterLogic();
            // Run and Stop before any reservation are out of order and throw.
            Assert.Throws<WrongFlowInAdapterException>(() => adapter.Run(Task()));
            Assert.Throws<WrongFlowInAdapterException>(() => adapter.Stop());
            Assert.Throws<FormatException>(() => adapter.ReserveTestingTool("not a guid"));
            // A well-formed GUID under which no agent is registered.
            Assert.Throws<TestingToolNotInstalledException>(() => adapter.ReserveTestingTool(Guid.NewGuid().ToString()));

            var first = new AdapterLogic();
            Assert.True(first.ReserveTestingTool(Clsid).IsSucess);
            try
            {
                // A second adapter on a locked key gets a failed Result with a message, not an
                // exception.
                Result second = new AdapterLogic().ReserveTestingTool(Clsid);
                Assert.False(second.IsSucess);
                Assert.Equal("The host is already locked.", second.Message);
            }
            finally
            {
                first.ReleaseTestingTool(true, Clsid);
            }
        }

        [Theory]
        [InlineData("http://127.0.0.1:8080/qcbin", "12.55", true)]
        [InlineData("127.0.0.1", "12.55", false)]
        public void AdapterChecksTheHostOfTheAgentItsContextNames(string url, string version, bool passed)
        {
            var adapter = new AdapterLogic();
            adapter.SetContextInformation(new CheckHostContextInfo("ALM Agent", RemoteAgent.Clsid));
            // Both cases return two checks; only the URL differs, and a full URL passes the first
            // check while a bare address fails it.
            var result = (CheckHostResult)adapter.CheckHost(url, version);
            Assert.Equal(passed, result.IsSucess);
            Assert.Equal(2, result.ChecksResult.Check.Length);
            Assert.Equal(passed ? "Passed" : "Failed", result.ChecksResult.Check[0].Result);
        }

        [Fact]
        public void CommunicatorRunsAComTaskToItsEnd()
        {
            var communicator = new TestingToolCommunicator(RemoteAgent.Clsid);
            try
            {
                var progress = new List<AgentTaskProgress>();
                RunResult result = null;
                var ended = new ManualResetEvent(false);
                communicator.Progress += (s, e) => { lock (progress) progress.Add(e.TaskProgress); };
                communicator.RunEnded += (s, e) => { result = e.Result; ended.Set(); };
                // Stopping before any task has run throws WrongFlowException directly.
                Assert.Throws<WrongFlowException>(() => communicator.StopTask());

                communicator.ExecuteTask(Task());
                Assert.True(ended.WaitOne(20000));
                // Short pause after the end so progress raised after RunEnded is also collected
                // before the exact sequence is compared.
                Thread.Sleep(500);
                Assert.Equal(Results.Succeeded, result.RunResultStatus);
                Assert.Null(result.Error);
                // Exact order: two LogicalRunning reports, then RunEnded.
                Assert.Equal(new[] { AgentProgresses.LogicalRunning, AgentProgresses.LogicalRunning, AgentProgresses.RunEnded }, progress.Select(p => p.Progress).ToArray());
                // The communicator leaves the agent unlocked at the end of the run without an
                // explicit release.
                Assert.Null(RemoteAgent.LockOwner);
            }
            finally
            {
                communicator.Dispose();
            }
        }
    }
}
