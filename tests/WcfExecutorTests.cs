/*
 * Drives TestingToolExecutorAsyncActivity against ToolService, a fake tool that logs each call
 * under a lock and answers runs from the thread pool through a WCFAgentService. The activity
 * receives that same agent, so what the tool reports reaches the activity's progress and end
 * events. RunChain wires those events, starts a task, stops it after a second when the tool does
 * not run to the end, and waits for the end. The tests then check the reserve, context, run and
 * release order. The last test runs WCFTestingToolExecutor for a tool that is not installed, with
 * a process named after the tool standing in for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.ApplicationInfrastructure.Events;
using IXVEVO.ALM.Lab.Agent.WCF.Common.Events;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.Activities;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor.WcfClient;
using Xunit;

namespace IXVEVO.Tests
{
    /// <summary>
    /// The agent's WCF testing-tool executor (025): its activity chain against a tool that answers
    /// through the agent service, and the executor's start against a tool that is not installed.
    /// </summary>
    public class WcfExecutorTests
    {
        /// <summary>
        /// A testing tool's service as the chain calls it: it reports the run (or its stop) back
        /// through the agent service, from its own thread.
        /// </summary>
        class ToolService : IExtendedWCFTestingToolService
        {
            /// <summary>
            /// Written under the lock by Log from the thread pool, and read by the tests only after
            /// RunChain has returned.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// When false, AsyncRun reports progress but never a run end, so the run only ends
            /// through Stop.
            /// </summary>
            public bool RunsToEnd = true;
            readonly IWCFAgentService _agent;

            public ToolService(IWCFAgentService agent) { _agent = agent; }

            void Log(string call) { lock (Calls) Calls.Add(call); }
            public Result ReserveTestingTool(string key) { Log("Reserve " + key); return new Result(true); }
            public Result ReleaseTestingTool(bool isLastTestInProcess, string key) { Log("Release " + key); return new Result(true); }
            public void SetContextInformation(ContextInfo contextInfo) { Log("Context " + contextInfo.ActivatorName); }
            public void AsyncRun(ITestTaskInformation task, CallBackActionEnded callBack)
            {
                Log("Run " + task.TestName);
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // The callback first reports that the run call itself ended, then progress
                    // with run id 7, then the succeeded result with the same run id.
                    callBack(this, new ActionEventArgs(Guid.NewGuid()));
                    _agent.TestProgress(new ProgressEventArgs(new TaskProgress("running", 7, Progresses.LogicalRunning)));
                    if (RunsToEnd) _agent.RunEnded(new RunResultEventArgs(new RunResult("done", 7, Results.Succeeded)));
                });
            }
            public void AsyncStop(CallBackActionEnded callBack)
            {
                Log("Stop");
                // The callBack is never invoked here; the only answer is a Stopped progress
                // through the agent, and the stop test still expects a Stopped result and a final
                // release.
                ThreadPool.QueueUserWorkItem(_ => _agent.TestProgress(new ProgressEventArgs(new TaskProgress("stopped", 7, Progresses.Stopped))));
            }
            /// <summary>
            /// Members the chain is not expected to call; any use of them throws
            /// NotSupportedException.
            /// </summary>
            public void Run(ITestTaskInformation testingToolnfo) { throw new NotSupportedException(); }
            public void Stop() { throw new NotSupportedException(); }
            public Result CheckHost(string almServerUrl, string serverVersion) { throw new NotSupportedException(); }
            public Result AsyncReserveTestingTool(string key, CallBackActionEnded callBack) { throw new NotSupportedException(); }
            public Result AsyncReleaseTestingTool(bool isLastTestInProcess, string key, CallBackActionEnded callBack) { throw new NotSupportedException(); }
            public void AsyncSetContextInformation(ContextInfo contextInfo, CallBackActionEnded callBack) { throw new NotSupportedException(); }
        }

        static RunResultEventArgs RunChain(bool runsToEnd, out ToolService tool, out List<ProgressEventArgs> progress)
        {
            LoggerProvider.StartListener();
            var agent = new WCFAgentService();
            tool = new ToolService(agent) { RunsToEnd = runsToEnd };
            // The out parameters are aliased to locals because the event lambdas cannot capture
            // out parameters.
            var seen = progress = new List<ProgressEventArgs>();
            RunResultEventArgs result = null;
            var ended = new ManualResetEvent(false);
            using (var activity = new TestingToolExecutorAsyncActivity(tool, agent, "test"))
            {
                activity.TestingToolExecuterProgress += (s, e) => { lock (seen) seen.Add(e); };
                activity.TestingToolExecuterEnded += (s, e) => { result = e; ended.Set(); };
                activity.RunTask(new TestTaskInformation { TestName = "Login flow" });
                if (!runsToEnd)
                {
                    // Gives the run time to start before Stop is sent.
                    Thread.Sleep(1000);
                    activity.Stop();
                }
                Assert.True(ended.WaitOne(30000), "no end");
                // Gives calls made after the end event, such as the release the tests expect last,
                // time to be logged before the activity is disposed.
                Thread.Sleep(500);
            }
            return result;
        }

        [Fact]
        public void ChainReservesSetsContextRunsAndReleasesWithTheReservedKey()
        {
            ToolService tool;
            List<ProgressEventArgs> progress;
            RunResultEventArgs result = RunChain(true, out tool, out progress);

            Assert.Equal(Results.Succeeded, result.Result.RunResultStatus);
            Assert.Equal(7, result.Result.RunId);
            Assert.Contains(progress, p => p.TaskProgress.Progress == Progresses.LogicalRunning);
            // The reserve key is the text after "Reserve "; Guid.Parse throws and fails the test
            // if it is not a GUID.
            string key = tool.Calls[0].Substring("Reserve ".Length);
            Guid.Parse(key);
            // The release must carry the same key as the reservation, with the context and the run
            // in between.
            Assert.Equal(new[] { "Reserve " + key, "Context ALM Agent", "Run Login flow", "Release " + key }, tool.Calls);
        }

        [Fact]
        public void ChainStopWaitsForTheToolsStopAndReleases()
        {
            ToolService tool;
            List<ProgressEventArgs> progress;
            RunResultEventArgs result = RunChain(false, out tool, out progress);

            Assert.Equal(Results.Stopped, result.Result.RunResultStatus);
            Assert.Contains("Stop", tool.Calls);
            // Even after a stop, the last call to the tool must be the release.
            Assert.StartsWith("Release ", tool.Calls[tool.Calls.Count - 1]);
        }

        // A task for a tool that is not installed ends at init; an abort then kills the tool's
        // process (here a process named as VAPI-XP's) for a COM task.
        [Fact]
        public void ExecutorEndsATaskForAToolThatIsNotInstalledAndAbortKillsTheToolsProcess()
        {
            LoggerProvider.StartListener();
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string tool = Path.Combine(dir, Constants.PROCESS_NAME_VAPI_XP);
            // A copy of /bin/sleep under the tool's process name gives a process the executor can
            // find by that name.
            File.Copy("/bin/sleep", tool);
            using (var toolProcess = Process.Start(tool, "60"))
            using (var executor = new WCFTestingToolExecutor(Guid.NewGuid()))
            {
                try
                {
                    var results = new List<RunResult>();
                    executor.RunEnded += (s, e) => { lock (results) results.Add(e.Result); };
                    // results[0] is read as soon as ExecuteTask returns, so RunEnded must be
                    // raised before ExecuteTask returns for a tool that is not installed.
                    executor.ExecuteTask(new TestTaskInformation { TestType = Constants.TesttypeVapi, TaskPurpose = TaskType.Com, ALMServerURL = "http://127.0.0.1:8080/qcbin" });
                    Assert.Equal(Results.NotCompleted, results[0].RunResultStatus);
                    // The not-installed exception is wrapped twice before it reaches the run
                    // result.
                    Assert.IsType<TestingToolNotInstalledException>(results[0].Error.InnerException.InnerException);

                    executor.AbortTask();
                    Assert.True(toolProcess.WaitForExit(10000));
                }
                finally
                {
                    // Kills the sleep copy if the abort did not, so the directory can be deleted.
                    if (!toolProcess.HasExited) toolProcess.Kill();
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
