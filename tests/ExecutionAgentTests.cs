/*
 * Tests for the agent's task executor and its XML messages. FakeToolExecutor overrides
 * BaseTaskExecutor's tool hooks, logs each call and reports start and end events from pool
 * threads, while a Recorder collects the executor's RunStarted, Progress and RunEnded events and
 * waits for the single end. Named wait handles built from a fresh id let a test watch or hold the
 * execution-mode lock that ExecutionModeEventLocker uses without clashing with other tests. The
 * last tests read and write the task and progress classes with XmlSerializer and check the markup
 * produced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using Xunit;

namespace IXVEVO.Tests
{
    public class ExecutionAgentTests
    {
        /// <summary>
        /// Upper bound in milliseconds for every wait on an event or a condition.
        /// </summary>
        const int Wait = 20000;

        /// <summary>
        /// xUnit builds a new instance for each test, so the listener is started before each one.
        /// </summary>
        public ExecutionAgentTests() { LoggerProvider.StartListener(); }

        // A testing tool as 025/017 drive one: Run reports started (unless told not to) and then
        // the run result, twice, from the tool's own thread; Stop reports Stopped once the tool has stopped.
        class FakeToolExecutor : BaseTaskExecutor
        {
            /// <summary>
            /// Calls is written from the test thread and from pool threads, which is why Log locks
            /// it.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// The factory runs at each reported end, so a test can replace it to look at state at
            /// that moment, as the lock test does.
            /// </summary>
            public Func<RunResult> Result = () => new RunResult("done", 7, Results.Succeeded);
            /// <summary>
            /// EndOnRun false leaves the run open until Stop or Abort; SendStarted false reports
            /// the end with no start, like a tool that fails while starting.
            /// </summary>
            public bool EndOnRun = true, SendStarted = true;

            public FakeToolExecutor(IExecutionModeEventLocker locker) : base(locker) { }

            void Log(string call) { lock (Calls) Calls.Add(call); }
            /// <summary>
            /// Reservation always succeeds, with an empty message.
            /// </summary>
            protected override bool Reserve(out string message) { Log("Reserve"); message = ""; return true; }
            protected override void SendAdditionalInformation() => Log("Send");
            protected override void Release() => Log("Release");
            protected override void Abort() => Log("Abort");

            protected override void Run()
            {
                Log("Run");
                if (!EndOnRun) return;
                // The events come from a pool thread rather than the caller of Run, as they would
                // from the tool's own thread.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    if (SendStarted)
                        RaiseTaskStartedInBaseTaskExecutor(this, new AgentProgressEventArgs(null, new AgentTaskProgress(7, Progresses.LogicalRunning)));
                    RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(Result()));
                    // The second end checks that the executor passes only one RunEnded on to its
                    // listeners.
                    RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(Result()));
                });
            }

            protected override void Stop()
            {
                Log("Stop");
                // The delay lets Stop return before the Stopped end arrives, like a tool that
                // takes time to stop.
                ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(200); RaiseRunEndedInBaseExecutor(this, new RunResultEventArgs(new RunResult("stopped", 7, Results.Stopped))); });
            }
        }

        class Recorder
        {
            public readonly List<RunResultEventArgs> Ended = new List<RunResultEventArgs>();
            public readonly List<AgentProgressEventArgs> Progress = new List<AgentProgressEventArgs>();
            /// <summary>
            /// Incremented with Interlocked because the handler runs on pool threads.
            /// </summary>
            public int Started;
            readonly ManualResetEvent _ended = new ManualResetEvent(false);

            public Recorder(BaseTaskExecutor executor)
            {
                executor.RunStarted += (s, e) => Interlocked.Increment(ref Started);
                executor.Progress += (s, e) => { lock (Progress) Progress.Add(e); };
                // The first end sets _ended, which is all WaitEnd waits for.
                executor.RunEnded += (s, e) => { lock (Ended) Ended.Add(e); _ended.Set(); };
            }

            // Exactly one RunEnded, however many ends the tool reports.
            public RunResult WaitEnd()
            {
                Assert.True(_ended.WaitOne(Wait), "no RunEnded");
                // The pause gives a duplicate end time to arrive, so the Single check below can
                // catch it.
                Thread.Sleep(300);
                Assert.Single(Ended);
                return Ended[0].Result;
            }
        }

        /// <summary>
        /// The N format gives 32 hex digits with no hyphens, so each test gets handle names of its
        /// own.
        /// </summary>
        static string NewId() => Guid.NewGuid().ToString("N");

        /// <summary>
        /// The three names share the id; tests open handles with the same lock and wait names to
        /// watch or set what the locker uses.
        /// </summary>
        static ExecutionModeEventLocker NewLocker(string id) => new ExecutionModeEventLocker("lock" + id, "wait" + id, "sem" + id);

        [Fact]
        public void TaskRunsReserveSendRunReleaseUnderTheLockWithOneEndAndAFinalProgress()
        {
            string id = NewId();
            // Created signaled; the tests read signaled as free and non-signaled as held.
            using (var lockEvent = new EventWaitHandle(true, EventResetMode.ManualReset, "lock" + id))
            using (var executor = new FakeToolExecutor(NewLocker(id)))
            {
                bool lockedDuringRun = false;
                // Checked at the moment the end is reported: a non-signaled lock event means the
                // execution mode is still held during the run.
                executor.Result = () => { lockedDuringRun |= !lockEvent.WaitOne(0); return new RunResult("done", 7, Results.Succeeded); };
                var recorder = new Recorder(executor);

                executor.ExecuteTask(new TestTaskInformation());

                RunResult result = recorder.WaitEnd();
                Assert.Equal(Results.Succeeded, result.RunResultStatus);
                Assert.Null(result.Error);
                // Reserve, Send and Run come in order and Release only after the end; Stop and
                // Abort are never called.
                Assert.Equal(new[] { "Reserve", "Send", "Run", "Release" }, executor.Calls);
                Assert.Equal(1, recorder.Started);
                Assert.True(lockedDuringRun);
                // Once the run has ended, the lock event is signaled again.
                Assert.True(lockEvent.WaitOne(0));
                var final = recorder.Progress.Last();
                Assert.Equal(Progresses.RunEnded, final.TaskProgress.Progress);
                // The final progress, read for the item id given here, reads Finished.
                Assert.Equal(ProgressStatus.Finished, ((TestExecutionItemProgress)final.ProgressInfo.GetExecutionItemProgressClass(3)).ProgressStatus);
            }
        }

        // Two sessions hold the execution mode: a repeated release of one leaves it held until
        // the other releases it.
        [Fact]
        public void ExecutionModeStaysLockedUntilEverySessionReleasesIt()
        {
            string id = NewId();
            using (var lockEvent = new EventWaitHandle(true, EventResetMode.ManualReset, "lock" + id))
            using (ExecutionModeEventLocker first = NewLocker(id), second = NewLocker(id))
            {
                // Each locker counts as one session: after both lock, the first one's repeated
                // Release is not counted twice, so the event stays non-signaled until the second
                // releases.
                first.Lock();
                second.Lock();
                first.Release();
                first.Release();
                Assert.False(lockEvent.WaitOne(0));
                second.Release();
                Assert.True(lockEvent.WaitOne(0));
            }
        }

        // A tool fault becomes an ExecutionAgentException; before any start it is an init fault.
        [Theory]
        [InlineData(true, ExecutionFailureCause.FailureCauses.TestingToolFaulted)]
        [InlineData(false, ExecutionFailureCause.FailureCauses.InitTestingToolFaulted)]
        public void ToolFaultEndsTheRunWithItsFailureCause(bool started, ExecutionFailureCause.FailureCauses cause)
        {
            using (var executor = new FakeToolExecutor(NewLocker(NewId())))
            {
                var fault = new GeneralTestingToolException("tool crashed");
                executor.SendStarted = started;
                executor.Result = () => new RunResult("crash", 7, Results.Failed, fault);
                var recorder = new Recorder(executor);

                executor.ExecuteTask(new TestTaskInformation());

                RunResult result = recorder.WaitEnd();
                // The tool's exception is not passed on as is; a wrapper holds it and carries the
                // failure cause.
                var error = Assert.IsType<ExecutionAgentException>(result.Error);
                Assert.Same(fault, error.InnerException);
                Assert.Equal(cause, error.FailureCause);
                // FromException also finds the cause when the agent exception is nested inside
                // another exception.
                Assert.Equal(cause, ExecutionFailureCause.FromException(new Exception("outer", error)));
                // A faulted run ends the progress in Failed.
                Assert.Equal(Progresses.Failed, recorder.Progress.Last().TaskProgress.Progress);
            }
        }

        [Fact]
        public void TaskIsRefusedWhileTheClientHoldsTheExecutionMode()
        {
            string id = NewId();
            using (var clientWaitEvent = new EventWaitHandle(true, EventResetMode.ManualReset, "wait" + id))
            using (var executor = new FakeToolExecutor(NewLocker(id)))
            {
                // Resetting the wait event makes it look as though the client holds the execution
                // mode.
                clientWaitEvent.Reset();
                var recorder = new Recorder(executor);

                executor.ExecuteTask(new TestTaskInformation());

                RunResult result = recorder.WaitEnd();
                // The task ends NotCompleted with the ClientExecutionIsRunning cause, and the tool
                // is never reserved or run.
                Assert.Equal(Results.NotCompleted, result.RunResultStatus);
                var error = Assert.IsType<ExecutionAgentException>(result.Error);
                Assert.Equal(ExecutionFailureCause.FailureCauses.ClientExecutionIsRunning, error.FailureCause);
                Assert.Empty(executor.Calls);
                // With the run already over, StopTask is out of flow and throws an
                // ExecutionAgentException wrapping WrongFlowException.
                var outOfFlow = Assert.Throws<ExecutionAgentException>(() => executor.StopTask());
                Assert.IsType<WrongFlowException>(outOfFlow.InnerException);
            }
        }

        [Fact]
        public void StopEndsTheRunStoppedAndReleasesTheToolAbortEndsItAborted()
        {
            using (var executor = new FakeToolExecutor(NewLocker(NewId())) { EndOnRun = false })
            {
                var recorder = new Recorder(executor);
                executor.ExecuteTask(new TestTaskInformation());
                // SpinUntil returns false on time-out without failing, so a tool that never runs
                // shows up only in the assertions that follow.
                SpinWait.SpinUntil(() => executor.Calls.Contains("Run"), Wait);

                executor.StopTask();

                Assert.Equal(Results.Stopped, recorder.WaitEnd().RunResultStatus);
                // Stop comes before Release, and the end the tool reports after Stop becomes a
                // Stopped result.
                Assert.Equal(new[] { "Reserve", "Send", "Run", "Stop", "Release" }, executor.Calls);
                Assert.Equal(Progresses.Stopped, recorder.Progress.Last().TaskProgress.Progress);
            }
            using (var executor = new FakeToolExecutor(NewLocker(NewId())) { EndOnRun = false })
            {
                var recorder = new Recorder(executor);
                executor.ExecuteTask(new TestTaskInformation());
                SpinWait.SpinUntil(() => executor.Calls.Contains("Run"), Wait);

                executor.AbortTask();

                Assert.Equal(Results.Aborted, recorder.WaitEnd().RunResultStatus);
                // Abort is only required to appear among the calls, not at a fixed place.
                Assert.Contains("Abort", executor.Calls);
            }
        }

        /// <summary>
        /// Three items: a test start with its tool, connection, test set, test and configuration
        /// details; a stop request for the same item id; and a host check listing two host
        /// purposes.
        /// </summary>
        const string TaskXml = @"<Tasks>
    <ExecutionItem Type=""hp.alm.test-execution"">
        <TestExecutionItemStart><Core>
            <ServiceInfo><TestType>VAPI-XP-TEST</TestType><TestingToolGuid>FCB69899-EC52-4A7A-86DB-3655E9FDBA58</TestingToolGuid></ServiceInfo>
            <TestingToolCommonInfo>
                <ConnectionInfo><ALMServerAddress><![CDATA[http://almhost.example:8080/qcbin]]></ALMServerAddress><UserName><![CDATA[sa]]></UserName></ConnectionInfo>
                <TestSetInfo><TestSetId>1</TestSetId><TestSetPath><![CDATA[Root\f]]></TestSetPath><TestSetBaselineId/></TestSetInfo>
                <TestInfo><TestId>5</TestId><TestName><![CDATA[v1]]></TestName></TestInfo>
                <TestConfigurationInfo><TestConfigurationId>1001</TestConfigurationId></TestConfigurationInfo>
            </TestingToolCommonInfo>
        </Core></TestExecutionItemStart>
        <ExecutionItemId>1</ExecutionItemId>
    </ExecutionItem>
    <ExecutionItem Type=""hp.alm.test-execution"">
        <TestExecutionItemOperation><StateOperation><![CDATA[StopRequested]]></StateOperation></TestExecutionItemOperation>
        <ExecutionItemId>1</ExecutionItemId>
    </ExecutionItem>
    <ExecutionItem Type=""hp.alm.check-host"">
        <MaintenanceOperations><MaintenanceOperation><TaskId>2962</TaskId>
            <HostPurposes><HostPurpose>Unified Functional Testing</HostPurpose><HostPurpose>Service Test</HostPurpose></HostPurposes>
        </MaintenanceOperation></MaintenanceOperations>
        <ExecutionItemId>1177</ExecutionItemId>
    </ExecutionItem>
</Tasks>";

        static Tasks Read(string xml)
        {
            using (var reader = new StringReader(xml))
                return (Tasks)new XmlSerializer(typeof(Tasks)).Deserialize(reader);
        }

        [Fact]
        public void ExecutionItemsRoundTripThroughTheAgentXml()
        {
            Tasks tasks = Read(TaskXml);
            using (var writer = new StringWriter())
            {
                // Writing the read object and reading it back means each assertion below covers
                // both deserializing and serializing.
                new XmlSerializer(typeof(Tasks)).Serialize(writer, tasks);
                tasks = Read(writer.ToString());
            }

            ExecutionItem start = tasks.ExecutionItem[0], stop = tasks.ExecutionItem[1], check = tasks.ExecutionItem[2];
            // The Type attribute values map to ExecutionItemType members named without
            // punctuation.
            Assert.Equal(ExecutionItemType.hpalmtestexecution, start.Type);
            Assert.Equal("VAPI-XP-TEST", start.TestExecutionItemStart.Core.ServiceInfo.TestType);
            Assert.Equal("http://almhost.example:8080/qcbin", start.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.ALMServerAddress);
            Assert.Equal(@"Root\f", start.TestExecutionItemStart.Core.TestingToolCommonInfo.TestSetInfo.TestSetPath);
            // An empty element reads as an empty string, not null.
            Assert.Equal("", start.TestExecutionItemStart.Core.TestingToolCommonInfo.TestSetInfo.TestSetBaselineId);
            Assert.Equal("5", start.TestExecutionItemStart.Core.TestingToolCommonInfo.TestInfo.TestId);
            // A start item has no operation element, so that property stays null.
            Assert.Null(start.TestExecutionItemOperation);
            Assert.Equal(StateOperation.StopRequested, stop.TestExecutionItemOperation.StateOperation);
            Assert.Equal(ExecutionItemType.hpalmcheckhost, check.Type);
            Assert.Equal(new[] { "Unified Functional Testing", "Service Test" }, check.MaintenanceOperations.MaintenanceOperation.HostPurposes.HostPurpose);
            // Ids stay strings, as in the XML.
            Assert.Equal("1177", check.ExecutionItemId);
        }

        static string ToXml(IExecutionItemProgressInfo info, int executionItemId)
        {
            // The progress comes back as object, so the serializer is built for its runtime type.
            object progress = info.GetExecutionItemProgressClass(executionItemId);
            using (var writer = new StringWriter())
            {
                new XmlSerializer(progress.GetType()).Serialize(writer, progress);
                return writer.ToString();
            }
        }

        // The final progress of each run result, as the XML the server receives.
        [Theory]
        [InlineData(Results.Succeeded, "<ProgressStatus>Finished</ProgressStatus>")]
        [InlineData(Results.NotCompleted, "<ProgressStatus>Run Failure</ProgressStatus>")]
        [InlineData(Results.Stopped, "<ProgressStatus>Stopped</ProgressStatus>")]
        [InlineData(Results.Aborted, "<ProgressStatus>Aborted</ProgressStatus>")]
        public void RunResultBecomesTheProgressXmlTheServerReceives(Results result, string status)
        {
            // The message holds a '<' and a NUL character; the expected XML has the NUL dropped
            // and the '<' escaped inside the CDATA section.
            var progress = TestExecutionItemProgressInfo.ProgressFromRunResult(new RunResultEventArgs(new RunResult("a<b\0", 3, result)));

            string xml = ToXml(progress.ProgressInfo, 42);

            // NotCompleted is written as Run Failure; the other results appear under their own
            // names.
            Assert.Contains(status, xml);
            // The id passed to ToXml, not anything in the run result, becomes ExecutionItemId.
            Assert.Contains("<ExecutionItemId>42</ExecutionItemId>", xml);
            Assert.Contains("CDATA[a&lt;b]]", xml);
        }

        [Fact]
        public void MaintenanceProgressCarriesEachHostPurposeStatus()
        {
            // Percent 50, a message and the Error message type, which the XML shows as the
            // ProgressStatus.
            var info = new MaintenanceExecutionItemProgressInfo(50, "checking", MessageType.Error);
            // A host purpose may be added with a null check list.
            info.AddHostPurposeStatus("Service Test", HostPurposeStatus.NotStarted, null);
            info.AddHostPurposeStatus("VAPI-XP", HostPurposeStatus.Failed, new[] { new Check { Description = "disk", Result = "bad" } });

            string xml = ToXml(info, 9);

            Assert.Contains("<ProgressPercent>50</ProgressPercent>", xml);
            Assert.Contains("<ProgressStatus>Error</ProgressStatus>", xml);
            // NotStarted is written with a space, as Not Started.
            Assert.Contains("<HostPurposeStatus>Not Started</HostPurposeStatus>", xml);
            // The checks given for the Failed purpose are written out with their descriptions.
            Assert.Contains("<Description>disk</Description>", xml);
        }
    }
}
