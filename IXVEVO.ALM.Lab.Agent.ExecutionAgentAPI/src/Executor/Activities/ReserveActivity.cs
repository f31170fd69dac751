/*
 * Runs a reserve delegate in a bounded retry loop and waits on a cancel event between attempts. A
 * flag guarded by a lock records whether a reservation is held, so the execute and cancel paths
 * call the release delegate at most once for it. DoExecute sets the flag after a successful
 * attempt. DoCancel signals the event and calls ReleaseReservation, which clears the flag before
 * releasing. Each step goes out through SendProgress as an Initializing task progress wrapped for
 * the activity framework.
 */
using System;
using System.Diagnostics;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Messages;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.PC.Activation.Activities;
using AgentProgressEventArgs = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events.AgentProgressEventArgs;
using AgentTaskProgress = IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events.AgentTaskProgress;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Executor.Activities
{
    /// <summary>
    /// Reserves the testing tool. A refused reservation is tried again after
    /// Constants.TimeoutOnTestingToolLocked, up to Constants.RetriesOnTestingToolLocked attempts in
    /// all; then the activity fails with CanNotReserveTestingToolException. Each step is published
    /// as a progress through the activity status. A cancel stops the retries and releases a
    /// reservation already made.
    /// </summary>
    internal class ReserveActivity : SyncActivity
    {
        private readonly ReserveDelgate _reserveAction;
        private readonly Action _releaseAction;
        /// <summary>
        /// Set by DoCancel, so a wait between attempts ends at once instead of running out the
        /// timeout.
        /// </summary>
        private readonly ManualResetEvent _cancelEvent = new ManualResetEvent(false);
        private readonly object _reservedLock = new object();
        /// <summary>
        /// True while a reservation is held and not yet released; read and written only under
        /// _reservedLock.
        /// </summary>
        private bool _reserved;

        public ReserveActivity(ReserveDelgate reserveAction, Action releaseAction, string activityName)
            : base(activityName)
        {
            _reserveAction = reserveAction;
            _releaseAction = releaseAction;
        }

        protected override void DoExecute()
        {
            LoggerProvider.Logger.EnterFunction("Begin Reserve testing tool");
            try
            {
                string message = string.Empty;
                // Attempts count from 1. Example: with 3 retries, a refusal on attempt 1 or 2
                // leads to a wait, while a refusal on attempt 3 throws at once. A retry count of 0
                // or less skips the loop and throws with an empty message.
                for (int attempt = 1; attempt <= Constants.RetriesOnTestingToolLocked; attempt++)
                {
                    // Later attempts show the message returned by the previous refusal.
                    SendProgress(attempt == 1 ? AgentMessages.ReservingTestingTool : string.Format(AgentMessages.RetryReserveTestingTool, message));

                    bool reserved;
                    try
                    {
                        reserved = _reserveAction(out message);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("Reserve failed: {0}", e);
                        // An exception from the delegate is not retried; it fails the activity at
                        // once, keeping the original as the inner exception.
                        throw new CanNotReserveTestingToolException(string.Format(AgentMessages.CantReserveTestingTool, e.Message), e);
                    }

                    if (reserved)
                    {
                        // The flag is set before Canceled is checked, so a concurrent DoCancel can
                        // see the reservation and release it. ReleaseReservation clears the flag
                        // under the lock, so the release delegate runs once per reservation.
                        lock (_reservedLock)
                        {
                            _reserved = true;
                        }
                        // If a cancel arrived during the reserve call, the reservation is given
                        // back and success is not reported.
                        if (Canceled)
                        {
                            ReleaseReservation();
                            return;
                        }
                        SendProgress(AgentMessages.TestingToolReserved);
                        return;
                    }

                    Trace.TraceWarning("The testing tool was not reserved (attempt {0}): {1}", attempt, message);
                    // WaitOne returns true only when the cancel event is set, so a cancel during
                    // the wait ends the activity without throwing. No wait follows the last
                    // attempt.
                    if (attempt < Constants.RetriesOnTestingToolLocked && _cancelEvent.WaitOne(Constants.TimeoutOnTestingToolLocked))
                    {
                        return;
                    }
                }
                // Reached only when every attempt was refused; message holds the text of the last
                // refusal.
                throw new CanNotReserveTestingToolException(string.Format(AgentMessages.CantReserveTestingToolAfterRetries, Constants.RetriesOnTestingToolLocked, message));
            }
            finally
            {
                LoggerProvider.Logger.ExitFunction("End Reserve testing tool");
            }
        }

        /// <summary>
        /// Signals first so a waiting DoExecute wakes, then releases any reservation held.
        /// </summary>
        protected override void DoCancel()
        {
            _cancelEvent.Set();
            ReleaseReservation();
            base.DoCancel();
        }

        protected override void DoShutdown()
        {
        }

        /// <summary>
        /// Clears the flag inside the lock but calls the delegate outside it, so a slow release
        /// does not hold the lock. A failed release is only logged.
        /// </summary>
        private void ReleaseReservation()
        {
            lock (_reservedLock)
            {
                if (!_reserved)
                {
                    return;
                }
                _reserved = false;
            }
            try
            {
                _releaseAction();
            }
            catch (Exception e)
            {
                Trace.TraceWarning("Error while releasing testing tool: {0}", e);
            }
        }

        private void SendProgress(string description)
        {
            var taskProgress = new AgentTaskProgress(description, Constants.EmptyEntityId, Progresses.Initializing);
            // Reports the activity as Executing at 0 percent. The same AgentTaskProgress is passed
            // both as the source progress and, converted, as the progress information for the
            // server.
            OnProgress(new ProgressEventArgs(ActivityState.Executing, 0,
                new AgentProgressEventArgs(TestExecutionItemProgressInfo.CreateTestProgressInfoFromTaskProgress(taskProgress), taskProgress)));
        }
    }
}
