/*
 * Tests ExecuteTrialActivity against trial classes named by their assembly-qualified name in a
 * Command with task id 12 and a "host" parameter of "lg1". Run waits up to 20 seconds for
 * EndExecute or ExecuteError and gathers any reported errors. A trial that throws, or a name that
 * resolves to no type, is expected to come back as exactly one activity error.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IXVEVO.PC.SystemHealth.Core;
using Xunit;

namespace IXVEVO.Tests
{
    public class SystemHealthTests
    {
        // Trials as a system-health caller writes them: a class taking the command, named by its command.
        public class EchoTrial : ITrial
        {
            /// <summary>
            /// Static because the activity creates the trial itself, so the test holds no instance
            /// to read the result from.
            /// </summary>
            public static string Seen;
            readonly ICommand _command;
            public EchoTrial(ICommand command) { _command = command; }
            /// <summary>
            /// With the command built in Run, this stores "12:lg1".
            /// </summary>
            public void Run() { Seen = _command.TaskId + ":" + _command.Params["host"]; }
            public void Repair() { }
            public void ReportProgress(int percentage) { }
            public void ReportProgress(TrialLogType type, string description) { }
            public void ReportState(TrialTaskState state) { }
            public void ReportResult(bool passed, string result) { }
        }

        public class ThrowingTrial : ITrial
        {
            public ThrowingTrial(ICommand command) { }
            public void Run() { throw new InvalidOperationException("disk check failed"); }
            public void Repair() { }
            public void ReportProgress(int percentage) { }
            public void ReportProgress(TrialLogType type, string description) { }
            public void ReportState(TrialTaskState state) { }
            public void ReportResult(bool passed, string result) { }
        }

        /// <summary>
        /// Both events set the same handle, so whichever comes first ends the wait. The error
        /// handler adds the error before signalling, so the list is filled by the time WaitOne
        /// returns.
        /// </summary>
        static ExecuteTrialActivity Run(string className, ManualResetEvent ended, List<Exception> errors)
        {
            ExecuteTrialActivity activity = new ExecuteTrialActivity(new Command(className, 12, new Dictionary<string, string> { { "host", "lg1" } }));
            activity.EndExecute += (s, e) => ended.Set();
            activity.ExecuteError += (s, e) => { errors.Add(e.Error); ended.Set(); };
            activity.Execute();
            Assert.True(ended.WaitOne(20000));
            return activity;
        }

        [Fact]
        public void ExecuteTrialActivityRunsTheTrialTheCommandNames()
        {
            List<Exception> errors = new List<Exception>();
            Run(typeof(EchoTrial).AssemblyQualifiedName, new ManualResetEvent(false), errors);
            Assert.Empty(errors);
            Assert.Equal("12:lg1", EchoTrial.Seen);
        }

        [Theory]
        [InlineData(typeof(ThrowingTrial), typeof(InvalidOperationException))]
        [InlineData(null, typeof(ArgumentNullException))]
        public void ATrialThatFailsOrIsNotFoundIsReportedAsTheActivityError(Type trial, Type expected)
        {
            List<Exception> errors = new List<Exception>();
            // A null trial stands for a class name that resolves to no type, for which the test
            // expects an ArgumentNullException.
            Run(trial == null ? "IXVEVO.Tests.NoSuchTrial" : trial.AssemblyQualifiedName, new ManualResetEvent(false), errors);
            // Assert.Single fails if the error was reported twice or not at all.
            Assert.IsType(expected, Assert.Single(errors));
        }
    }
}
