/*
 * Receives test progress and run-ended notifications as a WCF service and re-raises each one as a
 * .NET event to local subscribers. Each call checks for handlers and invokes them. It traces
 * rather than rethrows any exception from a handler, so a failing subscriber does not turn into a
 * fault for the calling client.
 */
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Events;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;
using System;
using System.Diagnostics;
using System.ServiceModel;

namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor
{
    /// <summary>
    /// Single instance mode makes one service object handle every call, so handlers attached
    /// through OnTestProgress and OnRunEnded stay in place across calls.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class WCFAgentService : IWCFAgentService
    {
        private static IExecutionAgentLogger _logger = LoggerProvider.Logger;
        private const string OwnerName = "WCF Client";

        private event EventHandler<RunResultEventArgs> _runEnded;
        private event EventHandler<ProgressEventArgs> _testProgress;

        public virtual void TestProgress(ProgressEventArgs args)
        {
            _logger.EnterFunction(OwnerName);
            try
            {
                // Skips raising when no handler is attached, since invoking a null event would
                // throw.
                if (_testProgress != null)
                {
                    _testProgress(this, args);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("TestProgress event failed Exception - {0}", ex);
            }
            _logger.ExitFunction(OwnerName);

        }

        public virtual void RunEnded(RunResultEventArgs args)
        {
            _logger.EnterFunction(OwnerName);
            try
            {
                // Same null check and catch-and-trace as TestProgress, applied to the run-ended
                // event.
                if (_runEnded != null)
                {
                    _runEnded(this, args);
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError("RunEnded event failed Exception - {0}", ex);
            }
            _logger.ExitFunction(OwnerName);

        }

        public event EventHandler<ProgressEventArgs> OnTestProgress
        {
            add { _testProgress += value; }
            remove { _testProgress -= value; }
        }

        public event EventHandler<RunResultEventArgs> OnRunEnded
        {
            add { _runEnded += value; }
            remove { _runEnded -= value; }
        }
    }
}
