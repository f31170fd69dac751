/*
 * Runs as a single-instance WCF service that relays a testing tool's progress and run-ended events
 * to a proxy. The constructor hands the tool to the base class and subscribes to both events on
 * the base class's TestingToolAgent. Each handler forwards the event arguments to Proxy with no
 * completion callback and only traces any failure. Dispose removes both subscriptions before
 * disposing the base.
 */
namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolService
{
    using System;
    using System.Diagnostics;
    using ExecutionAgentAPI.Events;
    using WCFServiceProxy;
    using WCFTestingToolCommunicationAPI;
    using System.ServiceModel;
    using ApplicationInfrastructure.Events;

    /// <summary>
    /// Implementation of Testing tool service contract.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TestingToolService : BaseServiceWithClient<ITestingToolProxy, IWCFAgentService, IWCFTestingToolService>
    {
        #region members
        /// <summary>
        /// Guards Dispose so that repeat calls skip unsubscribing and base disposal.
        /// </summary>
        private bool _disposed;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="testingTool">Testing Tool.</param>
        /// <param name="isAppSingelton">the functionality is singelton.</param>
        public TestingToolService(ITestingTool testingTool, bool isAppSingelton = true) : base(testingTool, isAppSingelton)
        {
            ((ITestingTool)TestingToolAgent).RunEnded += OnRunEnded;
            ((ITestingTool)TestingToolAgent).TestProgress += OnTestProgress;

            _logger.TraceInformation(OwnerName, $"A testing tool service was created successfully");
        }
        #endregion

        #region Events

        private void OnTestProgress(object sender, ProgressEventArgs e)
        {
            // Exceptions are caught and traced, so a failing proxy call does not propagate back
            // into the testing tool that raised the event.
            try
            {
                Proxy.AsyncTestProgress(e, null);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to invoke Test Progress method Exception - {0}", ex);
            }
        }

        private void OnRunEnded(object sender, RunResultEventArgs e)
        {
            try
            {
                Proxy.AsyncRunEnded(e, null);
            }
            catch (Exception ex)
            {
                Trace.TraceError("Failed to invoke Run Ended method Exception - {0}", ex);
            }
        }
        #endregion

        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Unsubscribing here drops the references the testing tool's events hold to this
                // service's handlers.
                if (disposing)
                {
                    ((ITestingTool)TestingToolAgent).RunEnded -= OnRunEnded;
                    ((ITestingTool)TestingToolAgent).TestProgress -= OnTestProgress;
                }

                base.Dispose(disposing);
            }

            _disposed = true;
        }
        #endregion
    }
}
