/*
 * Runs the activation library's activities, chains, scopes and flow observers and checks them with
 * xUnit facts and one theory. Most tests open an ActivationScope so that the steps they build
 * share that scope's thread context. The nested Step, AsyncStep and CancelWaitingStep classes wrap
 * lambdas, so a test can record the order of steps, set flags, or hold a step in Executing on a
 * ManualResetEvent while it cancels, releases or injects progress into it. Each wait is bounded by
 * Wait. The assertions fix the order of execution, the final ActivityState values, the dependency
 * rules, the timeouts and exact exception messages.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IXVEVO.PC.Activation;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.PC.Activation.Exceptions;
using IXVEVO.PC.Activation.Extentions;
using IXVEVO.PC.Activation.Runtime;
using Xunit;

namespace IXVEVO.Tests
{
    public class ActivationTests
    {
        /// <summary>
        /// Bound in milliseconds for every wait handle, SpinUntil and flow-end wait below, so a
        /// broken activity fails the test after 20 seconds instead of hanging it.
        /// </summary>
        const int Wait = 20000;

        // Steps as 013/025 write them: subclasses built inside a scope, sharing its context.
        class Step : SyncActivity
        {
            readonly Action _run;
            public Step(string name, Action run) : base(name) { _run = run; }
            protected override void DoExecute() => _run();
            protected override void DoShutdown() { }
        }

        class AsyncStep : AsyncActivity
        {
            readonly Action _run, _cancel;
            /// <summary>
            /// The timeout is written into the base class's _timeOut field. The default of -1 is
            /// what an unbounded step carries, which TimeoutsEndTheWaits expects BeginTimeOut to
            /// report.
            /// </summary>
            public AsyncStep(string name, Action run, Action cancel = null, int timeOut = -1) : base(name) { _run = run; _cancel = cancel; _timeOut = timeOut; }
            protected override void DoExecute() => _run();
            /// <summary>
            /// When a cancel lambda is given, it lets a test release a step that is blocked on its
            /// gate once the step is canceled. Without one, canceling calls nothing here.
            /// </summary>
            protected override void DoCancel() => _cancel?.Invoke();
            protected override void DoShutdown() { }
        }

        class CancelWaitingStep : AsyncStep
        {
            public CancelWaitingStep(string name, Action run) : base(name, run) { }
            /// <summary>
            /// Turning this on makes Cancel wait for the running work to end.
            /// ACancelWaitingForAStepThatFailsReturns checks that such a cancel still returns when
            /// that work throws.
            /// </summary>
            public override bool WaitForEndExecuteInCancel => true;
        }

        /// <summary>
        /// The observer is built before Execute, so it is attached before the root changes state.
        /// The caller then waits on it.
        /// </summary>
        static FlowObserver Start(Activity root) { FlowObserver observer = new FlowObserver(root); root.Execute(); return observer; }

        [Fact]
        public void ActivitiesRunSyncAsyncOnStaOnTimerAndFireAndForget()
        {
            SyncActionActivity sync = new SyncActionActivity(() => 42, "sync");
            // A synchronous action activity runs inside Execute, so its return value and Finished
            // state can be read right after the call.
            sync.Execute();
            Assert.Equal(42, sync.RetVal);
            Assert.Equal(ActivityState.Finished, sync.State);
            ApartmentState apartment = ApartmentState.Unknown;
            ManualResetEvent ended = new ManualResetEvent(false);
            // The lambda records the apartment of the thread it ran on. The test waits on
            // EndExecute rather than on Execute before checking that the apartment is STA.
            AsyncActionActivity sta = new AsyncActionActivity("sta", () => apartment = Thread.CurrentThread.GetApartmentState()) { RunAsSTA = true };
            sta.EndExecute += (s, e) => ended.Set();
            sta.Execute();
            Assert.True(ended.WaitOne(Wait));
            Assert.Equal(ApartmentState.STA, apartment);
            int runs = 0;
            using (SchedulingManager manager = new SchedulingManager())
            {
                // Runs are counted with Interlocked. The test spins until the activity has run at
                // least three times with 50 as its scheduling argument.
                manager.AddActivity(new SyncActionActivity(() => Interlocked.Increment(ref runs)), 50);
                Assert.True(SpinWait.SpinUntil(() => runs >= 3, Wait));
            }
            ended.Reset();
            // The reset event is reused here as the only sign that the fire-and-forget action ran.
            AsyncCommandRunner.Execute(() => ended.Set());
            Assert.True(ended.WaitOne(Wait));
            bool ran = false;
            Runner runner = new Runner();
            // RegsiterActivity is the method name as the Runner class spells it. RunAll is
            // expected to have run the registered activity by the time it returns.
            runner.RegsiterActivity(new SyncActionActivity(() => ran = true));
            runner.RunAll();
            Assert.True(ran);
        }

        [Fact]
        public void ChainsRunStepsInOrderAndReportTheFlowEnd()
        {
            List<string> order = new List<string>();
            using (new ActivationScope())
            {
                AsyncChainActivity root = new AsyncChainActivity("root");
                ChainActivity inner = new ChainActivity("inner");
                inner.Add(new Step("i1", () => order.Add("i1")));
                inner.Add(new AsyncStep("i2", () => order.Add("i2")), Dependency.Completion);
                root.Add(new AsyncStep("a", () => { Thread.Sleep(100); order.Add("a"); }));
                root.Add(new Step("b", () => order.Add("b")), Dependency.Completion);
                root.Add(inner, Dependency.Full);
                // Step a sleeps 100 ms, yet the expected order a, b, i1, i2 shows three things.
                // First, b waits for a to complete. Second, the inner chain, added with Full,
                // starts only after b. Third, i2 follows i1 inside it.
                Start(root).WaitUntilFlowEnd(Wait, true);
                // A child can be looked up by the name it was given.
                Assert.Same(inner, root.Get("inner"));
                Assert.Equal(new[] { "a", "b", "i1", "i2" }, order);
            }
        }

        [Fact]
        public void ConditionedAndTrapperStepsRun()
        {
            using (new ActivationScope())
            {
                // The conditions read the scope's current context, so the value is set before the
                // chain runs.
                ActivationEnvironment.CurrentContext["go"] = "yes";
                bool ranYes = false, ranNo = false;
                ManualResetEvent release = new ManualResetEvent(false);
                Step no = new Step("no", () => ranNo = true);
                AsyncStep trapped = new AsyncStep("trapped", () => release.WaitOne(Wait));
                TrapperActivity trapper = new TrapperActivity(trapped, false);
                ChainActivity chain = new ChainActivity("steps");
                chain.Add(new ConditionedActivity(no, ctx => "no".Equals(ctx["go"])));
                // Only the condition that tests for "yes" holds. So the "no" step must end Skipped
                // without its lambda running.
                chain.Add(new ConditionedActivity(new Step("yes", () => ranYes = true), ctx => "yes".Equals(ctx["go"])), Dependency.Completion);
                chain.Add(trapped);
                chain.Add(trapper);
                FlowObserver observer = Start(chain);
                // When Start returns, the conditioned steps have already run, while the trapped
                // step is still blocked on release and the trapper is still executing.
                Assert.True(ranYes && !ranNo);
                Assert.Equal(ActivityState.Skipped, no.State);
                Assert.True(trapper.IsExecuting);
                // Releasing the trapped step lets it finish, and the trapper then ends Finished.
                release.Set();
                observer.WaitUntilFlowEnd(Wait, true);
                Assert.Equal(ActivityState.Finished, trapper.State);

                // A trapper that does not allow Error fails when the trapped step ends in it.
                ManualResetEvent fail = new ManualResetEvent(false);
                AsyncStep failing = new AsyncStep("failing", () => { fail.WaitOne(Wait); throw new InvalidOperationException("trapped failed"); });
                TrapperActivity strict = new TrapperActivity(failing, false);
                strict.DisAllowState(ActivityState.Error);
                Exception trapperError = null;
                ManualResetEvent strictEnded = new ManualResetEvent(false);
                // Both handlers set the same event, so the wait ends whether the trapper errors or
                // just ends. The assertion after it tells which of the two happened.
                strict.ExecuteError += (sender, e) => { trapperError = e.Error; strictEnded.Set(); };
                strict.EndExecute += (sender, e) => strictEnded.Set();
                // The trapper starts before the failing step, so it is already watching when that
                // step runs. The gate holds the step until both have started.
                strict.Execute();
                failing.Execute();
                fail.Set();
                Assert.True(strictEnded.WaitOne(Wait));
                Assert.IsType<InvalidTrappedActivityStateException>(trapperError);
            }
        }

        [Fact]
        public void ScopeGivesItsThreadAContextWithAStatusMap()
        {
            // Outside any scope, the thread sees a context whose UID is "EmptyContext".
            Assert.Equal("EmptyContext", ActivationEnvironment.CurrentContext.UID);
            using (new ActivationScope("ctx-1"))
            {
                IContext context = ActivationEnvironment.CurrentContext;
                Assert.Equal("ctx-1", context.UID);
                List<string> updates = new List<string>();
                context.StatusMap.ActivityUpdate += (s, e) => updates.Add(e.ActivityName + ":" + e.State);
                new Step("s", () => { }).Execute();
                // A synchronous step reports each of its states through the scope's StatusMap in
                // order: Created, Initializing, Executing, Finished.
                Assert.Equal(new[] { "s:Created", "s:Initializing", "s:Executing", "s:Finished" }, updates);
                // A thread of its own: a task waited on may run inline on this thread.
                string other = null;
                var thread = new Thread(() => other = ActivationEnvironment.CurrentContext.UID);
                thread.Start();
                thread.Join();
                // The scope's context does not reach a new thread, which still sees EmptyContext.
                Assert.Equal("EmptyContext", other);
                // A nested scope hands the context back to the enclosing one.
                using (new ActivationScope("ctx-2"))
                    Assert.Equal("ctx-2", ActivationEnvironment.CurrentContext.UID);
                Assert.Same(context, ActivationEnvironment.CurrentContext);
            }
            // Disposing the outer scope brings back EmptyContext.
            Assert.Equal("EmptyContext", ActivationEnvironment.CurrentContext.UID);
        }

        [Fact]
        public void StateChangesReachTheListenerTheShippedFileNames()
        {
            // Attaches an in-memory log4net appender at Debug to the logger named after
            // ActivationListener. The test can then read what that listener writes when a step
            // changes state.
            var log = (log4net.Repository.Hierarchy.Logger)IXVEVO.LT.Logger.LTLogger.GetHierarchy().GetLogger(typeof(IXVEVO.PC.Security.SSO.MessageHandlers.ActivationListener).FullName);
            var memory = new log4net.Appender.MemoryAppender();
            log.AddAppender(memory);
            log.Level = log4net.Core.Level.Debug;
            try
            {
                using (new ActivationScope("listened"))
                    new Step("listened-step", () => { }).Execute();
                // At least one logged message must end with "for activity" followed by the step's
                // name.
                Assert.Contains(memory.GetEvents(), e => e.RenderedMessage.EndsWith("for activity listened-step"));
            }
            finally
            {
                // The appender is removed and the level is reset in finally, so later tests see
                // the logger as before. A null level in log4net makes the logger inherit the level
                // of its parents.
                log.RemoveAppender(memory);
                log.Level = null;
            }
        }

        [Fact]
        public void ForceCancelStopsTheChain()
        {
            using (new ActivationScope())
            {
                ManualResetEvent stop = new ManualResetEvent(false);
                bool nextRan = false;
                AsyncChainActivity root = new AsyncChainActivity("cancel");
                // The cancel lambda sets the event the step waits on, so canceling ends its work.
                AsyncStep running = new AsyncStep("running", () => stop.WaitOne(Wait), () => stop.Set());
                root.Add(running);
                root.Add(new Step("next", () => nextRan = true), Dependency.Completion);
                FlowObserver observer = Start(root);
                // Waiting for Executing makes the cancel hit a running step rather than one that
                // is still starting.
                SpinWait.SpinUntil(() => running.State == ActivityState.Executing, Wait);
                root.ForceCancel();
                observer.WaitUntilFlowEnd(Wait);
                // ForceCancel is expected to leave both the root and the running step Canceled,
                // and to keep the Completion-dependent next step from running.
                Assert.Equal(ActivityState.Canceled, root.State);
                Assert.Equal(ActivityState.Canceled, running.State);
                Assert.False(nextRan);
            }
        }

        [Fact]
        public void ACancelWaitingForAStepThatFailsReturns()
        {
            using (new ActivationScope())
            {
                ManualResetEvent gate = new ManualResetEvent(false);
                // Until the gate opens, the step sits in Executing. After it opens, the step
                // throws.
                CancelWaitingStep step = new CancelWaitingStep("failing", () => { gate.WaitOne(Wait); throw new InvalidOperationException("boom"); });
                step.Execute();
                SpinWait.SpinUntil(() => step.State == ActivityState.Executing, Wait);
                // Cancel runs on a pool task because it blocks until the work ends. The test waits
                // for Canceled and then 200 ms more, so the cancel is already waiting when the
                // gate opens.
                var cancel = System.Threading.Tasks.Task.Run(() => step.Cancel());
                SpinWait.SpinUntil(() => step.Canceled, Wait);
                Thread.Sleep(200);
                gate.Set();
                Assert.True(cancel.Wait(Wait));
                // The cancel must return within Wait. The step ends in Error rather than Canceled
                // because its work threw.
                Assert.Equal(ActivityState.Error, step.State);
            }
        }

        [Fact]
        public void ExternalProgressReachesARunningStep()
        {
            using (new ActivationScope())
            {
                // The second run registers the same flow id again, with new activities.
                for (int run = 1; run <= 2; run++)
                {
                    ManualResetEvent release = new ManualResetEvent(false);
                    AsyncChainActivity root = new AsyncChainActivity("progress");
                    AsyncStep step = new AsyncStep("step", () => release.WaitOne(Wait));
                    root.Add(step);
                    List<int> progress = new List<int>();
                    FlowObserver observer = new FlowObserver(root);
                    observer.FlowProgress += (s, e) => progress.Add(e.Progress);
                    root.Execute();
                    SpinWait.SpinUntil(() => step.State == ActivityState.Executing, Wait);
                    // The injector finds the running step by the observer's FlowID and the step
                    // name. The expected list shows that the value 50 reaches FlowProgress exactly
                    // once.
                    Assert.True(ExternalProgressInjector.UpdateActivityProgress(observer.FlowID, "step", 50));
                    Assert.Equal(new[] { 50 }, progress);
                    release.Set();
                    observer.WaitUntilFlowEnd(Wait, true);
                    // Once the flow has ended, the same call returns false, because the step no
                    // longer takes progress.
                    Assert.False(ExternalProgressInjector.UpdateActivityProgress(observer.FlowID, "step", 60));
                }
            }
        }

        // Rules: what the step after a failed or aborted asynchronous step does, by dependency type.
        [Theory]
        [InlineData(Dependency.None, false, true)]
        [InlineData(Dependency.Completion, false, false)]
        [InlineData(Dependency.Full, false, false)]
        [InlineData(Dependency.AllowFailure, false, true)]
        [InlineData(Dependency.AllowFailureOrAbort, false, true)]
        [InlineData(Dependency.Completion, true, false)]
        [InlineData(Dependency.AllowFailure, true, false)]
        [InlineData(Dependency.AllowFailureOrAbort, true, true)]
        public void DependencyDecidesWhetherTheNextStepRuns(Dependency dependency, bool abort, bool nextRuns)
        {
            using (new ActivationScope())
            {
                bool ran = false;
                ManualResetEvent gate = new ManualResetEvent(false);
                // With abort false, the step throws as soon as the gate opens. With abort true,
                // the step is canceled instead, and its cancel lambda opens the gate so its work
                // returns without throwing.
                AsyncStep first = new AsyncStep("first", () => { gate.WaitOne(Wait); if (!abort) throw new InvalidOperationException("boom"); }, () => gate.Set());
                Step next = new Step("next", () => ran = true);
                AsyncChainActivity root = new AsyncChainActivity("deps");
                root.Add(first);
                root.Add(next, dependency);
                FlowObserver observer = Start(root);
                // Waiting for Executing makes the failure or the cancel happen on a running step.
                SpinWait.SpinUntil(() => first.State == ActivityState.Executing, Wait);
                if (abort) first.Cancel(); else gate.Set();
                observer.WaitUntilFlowEnd(Wait);
                Assert.Equal(nextRuns, ran);
                // The root ends Finished when the next step runs, and Error otherwise. For
                // example, Completion with abort true leaves next unrun and the root in Error.
                Assert.Equal(nextRuns ? ActivityState.Finished : ActivityState.Error, root.State);
                // When next does not run, reading IsReadyToExecute throws a message naming the
                // first step. In the Completion-with-abort case, that message ends with "stopped
                // with state Canceled.". For a thrown error, it ends with "failed: " followed by
                // the error.
                if (!nextRuns)
                    Assert.StartsWith("Activity next cannot run because activity first it depends on " + (abort ? "stopped with state Canceled." : "failed: "),
                        Assert.Throws<DependencyActivityFailedException>(() => next.IsReadyToExecute).Message);
            }
        }

        [Fact]
        public void AFailingStepFailsTheFlowWithItsError()
        {
            using (new ActivationScope())
            {
                AsyncChainActivity root = new AsyncChainActivity("failing");
                Step after = new Step("after", () => { });
                root.Add(new Step("ok", () => { }));
                root.Add(new Step("bad", () => throw new InvalidOperationException("bad step")), Dependency.Completion);
                root.Add(after, Dependency.Completion);
                List<string> failed = new List<string>();
                FlowObserver observer = new FlowObserver(root);
                observer.FlowError += (s, e) => failed.Add(e.ActivityName);
                root.Execute();
                // WaitUntilFlowEnd with true rethrows the failing step's own exception. FlowError
                // fires once, and only for bad.
                Assert.Equal("bad step", Assert.Throws<InvalidOperationException>(() => observer.WaitUntilFlowEnd(Wait, true)).Message);
                Assert.Equal(new[] { "bad" }, failed);
                // The step after bad depends on it with Completion, so it is left not ready, and
                // the message quotes bad's error.
                Assert.Equal("Activity after cannot run because activity bad it depends on failed: bad step",
                    Assert.Throws<DependencyActivityFailedException>(() => after.IsReadyToExecute).Message);
            }
        }

        [Fact]
        public void TimeoutsEndTheWaits()
        {
            using (new ActivationScope())
            {
                // Full: a step waits for the one before it at most that step's timeout.
                ManualResetEvent release = new ManualResetEvent(false);
                ChainActivity chain = new ChainActivity("timeouts");
                chain.Add(new AsyncStep("slow", () => release.WaitOne(Wait), null, 300));
                chain.Add(new Step("next", () => { }), Dependency.Full);
                FlowObserver observer = new FlowObserver(chain);
                // Execute of the synchronous chain throws once slow outlasts its 300 ms timeout,
                // and the exception's message is only the waiting step's name.
                Assert.Equal("next", Assert.Throws<ActivityWaitingTimedOutException>(() => chain.Execute()).Message);
                Assert.StartsWith("Timed out waiting for the root activity timeouts to finish",
                    Assert.Throws<TimeoutException>(() => observer.WaitUntilFlowEnd(200)).Message);
                release.Set();
                // The trapped step here is never executed. After its 300 ms timeout, the trapper's
                // flow fails with a TimeoutException that names it.
                TrapperActivity trapper = new TrapperActivity(new AsyncStep("never", () => { }, null, 300), false);
                Assert.Equal("Timed out waiting for the trapped activity never.",
                    Assert.Throws<TimeoutException>(() => Start(trapper).WaitUntilFlowEnd(Wait, true)).Message);

                // A step that also waits for one without a timeout waits for good.
                Step both = new Step("both", () => { });
                both.DependsOn(new AsyncStep("unbounded", () => { }), Dependency.Full);
                both.DependsOn(new AsyncStep("bounded", () => { }, null, 300), Dependency.Full);
                Assert.Equal(-1, both.BeginTimeOut);

                // An STA step fails when its work outlasts its timeout.
                ManualResetEvent slowSta = new ManualResetEvent(false);
                AsyncStep sta = new AsyncStep("sta-slow", () => slowSta.WaitOne(Wait), null, 300) { RunAsSTA = true };
                Assert.Throws<TimeoutException>(() => Start(sta).WaitUntilFlowEnd(Wait, true));
                Assert.Equal(ActivityState.Error, sta.State);
                // Releases the STA step's thread, so it does not stay blocked after the test has
                // checked the Error state.
                slowSta.Set();
            }
        }
    }
}
