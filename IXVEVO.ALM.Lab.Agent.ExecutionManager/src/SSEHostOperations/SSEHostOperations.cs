/*
 * Sends host reports to the server and polls it for execution items by forwarding each call to one
 * of two proxies made in the constructor. InnerReporterProxy, a REST command proxy, handles every
 * report method, and InnerGetExecutionItemProxy, a comet command proxy, handles GetExecutionItem.
 * The attributes pair each method with a URI and each parameter with an input name, so the input
 * names matter and the C# parameter names do not. Each report method follows the same steps: it
 * traces the request, forwards the same arguments, and on any exception traces the error and
 * rethrows it. GetExecutionItem only traces and forwards, with no catch.
 */
using System.Diagnostics;

using IXVEVO.PC.Common;
using IXVEVO.PC.Rest;

using IXVEVO.ALM.Lab.Agent.Common;
using IXVEVO.ALM.Lab.Agent.Common.ProxyConfiguration;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations
{

    /// <summary>
    /// Sends host reports to the server as REST commands and gets execution items through a comet
    /// proxy.
    /// </summary>
    public class SSEHostOperations : ISSEHostOperations
    {
        #region Members

        private readonly string _hostUniqueId;

        #endregion

        public SSEHostOperations(string hostUniqueId)
        {
            _hostUniqueId = hostUniqueId;
            // Both proxies are built in the constructor, so proxy setup failures surface when this
            // object is created.
            InnerReporterProxy = ProxyUtils.CreateRestCommandProxy<ISSEHostReporter, SSEHostOperations>();
            // Only GetExecutionItem uses this comet proxy; all the report methods go through the
            // REST proxy created just above.
            InnerGetExecutionItemProxy = ProxyUtils.CreateCometCommandProxy<ISSEGetExecutionItem, SSEHostOperations>();
        }

        /// <summary>
        /// The private setters mean the two proxies stay fixed after construction, so every call
        /// made on this instance reaches the same pair of proxy objects.
        /// </summary>
        public ISSEHostReporter InnerReporterProxy { get; private set; }

        public ISSEGetExecutionItem InnerGetExecutionItemProxy { get; private set; }

        /// <param name="requestType">The type of request 'maintenanceItem' or 'jobItem'</param>
        /// <param name="hostName">The host name.</param>
        /// <param name="hostVersion">The host version.</param>
        /// <param name="hostCompatibilityVersion">The host compatibility version.</param>
        /// <returns>A string containing the XML for an execution item</returns>
        [RestCommandUriAttribute("")]
        public string GetExecutionItem(
            [RestCommandInputAttribute("requestType")] string requestType,
            [RestCommandInputAttribute("uniqueId")] string hostName,
            [RestCommandInputAttribute("hostVersion")] string hostVersion,
            [RestCommandInputAttribute("hostCompatibilityVersion")] string hostCompatibilityVersion)
        {
            // Only the request type and host name are traced here; the two version strings are
            // passed on without being logged.
            Trace.WriteLine(string.Format("Polling: {0} for host: {1}", requestType, hostName));
            
            // Returns the proxy's string unchanged. There is no catch here, so a failure reaches
            // the caller without an error trace from this class.
            return InnerGetExecutionItemProxy.GetExecutionItem(requestType, hostName, hostVersion, hostCompatibilityVersion);
        }

        /// <summary>
        /// The input names used on the wire, such as execution_item_id and run_id, come from these
        /// attributes and not from the C# parameter names.
        /// </summary>
        [RestCommandUriAttribute("/ssehostoperations/executionItemStarted")]
        public void ExecutionItemStarted([RestCommandInputAttribute("execution_item_id")] int executionItemId,
                                         [RestCommandInputAttribute("run_id")] int runId)
        {
            try
            {
                Trace.TraceInformation("{0}: executionItemStarted({1}, {2})", "http REST Request", executionItemId, runId);
                InnerReporterProxy.ExecutionItemStarted(executionItemId, runId);
            }
            catch (System.Exception e)
            {
                Trace.TraceError("REST Command failed: 'executionItemStarted'{0}{1}", System.Environment.NewLine, e);
                // "throw e" resets the stack trace. The error is logged first and then passed on,
                // so Message.Send can count a retry.
                throw e;
            }
        }

        /// <summary>
        /// The host name comes in as an argument and is not taken from _hostUniqueId.
        /// </summary>
        [RestCommandUriAttribute("/ssehostoperations/hostFailed")]
        public void HostFailed([RestCommandInputAttribute("hostname")] string hostname,
                               [RestCommandInputAttribute("fail_cause")] int cause,
                               [RestCommandInputAttribute("fail_description")] string details,
                               [RestCommandInputAttribute("execution_item_id")] int executionItemId)
        {
            try
            {
                Trace.TraceInformation("{0}: hostFailed({1}, {2}, {3}, {4})", "http REST Request",
                        hostname, cause, details, executionItemId);
                InnerReporterProxy.HostFailed(hostname, cause, details, executionItemId);
            }
            catch (System.Exception e)
            {
                Trace.TraceError("REST Command failed: 'hostFailed'{0}{1}", System.Environment.NewLine, e);
                // Same trace-then-rethrow as ExecutionItemStarted, so the caller still sees the
                // failure after it has been logged.
                throw e;
            }
        }

        [RestCommandUriAttribute("/ssehostoperations/executionItemFinished")]
        public void ExecutionItemFinished([RestCommandInputAttribute("execution_item_id")] int executionItemId)
        {
            try
            {
                Trace.TraceInformation("{0}: executionItemFinished({1})", "http REST Request", executionItemId);
                InnerReporterProxy.ExecutionItemFinished(executionItemId);
            }
            catch (System.Exception e)
            {
                Trace.TraceError("REST Command failed: 'executionItemFinished'{0}{1}", System.Environment.NewLine, e);
                throw e;
            }
        }

        /// <summary>
        /// The parameter is named abortReason, but it is sent under the stopped_state input.
        /// </summary>
        [RestCommandUriAttribute("/ssehostoperations/executionItemStopped")]
        public void ExecutionItemStopped([RestCommandInputAttribute("execution_item_id")] int executionItemId,
                                         [RestCommandInputAttribute("stopped_state")] StoppedState abortReason)
        {
            try
            {
                // The StoppedState value goes to the proxy but is left out of this trace line.
                Trace.TraceInformation("{0}: executionItemStopped({1})", "http REST Request", executionItemId);
                InnerReporterProxy.ExecutionItemStopped(executionItemId,abortReason);
            }
            catch (System.Exception e)
            {
                Trace.TraceError("REST Command failed: 'executionItemStopped'{0}{1}", System.Environment.NewLine, e);
                throw e;
            }
        }

        [RestCommandUriAttribute("/ssehostoperations/executionItemAborted")]
        public void ExecutionItemAborted([RestCommandInputAttribute("execution_item_id")] int executionItemId)
        {
            try
            {
                Trace.TraceInformation("{0}: executionItemAborted({1})", "http REST Request", executionItemId);
                InnerReporterProxy.ExecutionItemAborted(executionItemId);
            }
            catch (System.Exception e)
            {
                Trace.TraceError("REST Command failed: 'executionItemAborted'{0}{1}", System.Environment.NewLine, e);
                throw e;
            }
        }

        [RestCommandUriAttribute("/ssehostoperations/executionItemRunProgress")]
        public void ExecutionItemRunProgress([RestCommandInputAttribute("execution_item_id")] int executionItemId,
                                             [RestCommandInputAttribute("execution_item_progress_xml")] string progressXml)
        {
            try
            {
                Trace.TraceInformation("{0}: ExecutionItemProgress({1})", "http REST Request", executionItemId);
                // The whole progress XML is written as a separate trace line on every call, so the
                // trace grows with each progress report.
                Trace.WriteLine(string.Format("Progress xml:{0}", progressXml));
                InnerReporterProxy.ExecutionItemRunProgress(executionItemId, progressXml);
            }
            catch (System.Exception e)
            {
                // The trace names this command 'ExecutionItemProgress' while its URI uses
                // executionItemRunProgress, so a log search for this failure needs the shorter
                // name.
                Trace.TraceError("REST Command failed: 'ExecutionItemProgress'{0}{1}", System.Environment.NewLine, e);
                throw e;
            }
        }
    }
}
