/*
 * Host operations that hand out a single execution item and otherwise only trace each call. The
 * first GetExecutionItem call, counted across all instances, returns XML from the registered
 * IXmlTask provider. Every later call sleeps ten seconds and returns an empty string, so a polling
 * caller finds no more work. The reporting methods only write their arguments to the trace.
 */
using System.Diagnostics;

using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.XmlTasks;
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations
{
    internal class SSEHostOpertaionsMock : ISSEHostOperations
    {
        #region Members

        private string _hostUniqueId;

        /// <summary>
        /// Static, so the single item is shared by every instance; it is decremented on each call
        /// and never reset.
        /// </summary>
        private static int _noOfEIsToProvide = 1;

        private static int ExecutionItemStateCallCounter { get; set; }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Constructor

        public SSEHostOpertaionsMock(string hostUniqueId)
        {
            _hostUniqueId = hostUniqueId;
        }

        #endregion

        public string GetExecutionItem(string requestType, string hostName, string hostVersion, string hostCompatibilityVersion) 
        {
            Trace.TraceInformation("hostOperations: GetExecutionItem()");
            try
            {
                // Post-decrement: the first call compares 0 < 1 and leaves the counter at 0, the
                // next compares 0 < 0 and falls through, and the counter keeps going negative
                // after that.
                if (0 < _noOfEIsToProvide--)
                {
                    return ServicesRegistry.Resolve<IXmlTask>().GetXmlTask();
                }
                else
                {
                    System.Threading.Thread.Sleep(10000);
                    return "";
                }
            }
            catch (System.Exception)
            {
                // Any failure, including a failure to resolve IXmlTask, is turned into an empty
                // string.
                return string.Empty;
            }
        }

        public void ExecutionItemStarted(int executionItemId, int runId)
        {
            Trace.TraceInformation("hostOperations: ExecutionItemStarted({0}, {1})", executionItemId, runId);
        }

        public void HostFailed(string hostname, int cause, string details, int executionItemId)
        {
            Trace.TraceInformation("hostOperations: hostFailed({0}, {1}, {2}, {3})", hostname, cause, details, executionItemId);
        }

        public void ExecutionItemFinished(int executionItemId)
        {
            Trace.TraceInformation("hostOperations: ExecutionItemFinished({0})", executionItemId);
        }

        public void ExecutionItemStopped(int executionItemId, StoppedState abortReason)
        {
            Trace.TraceInformation("hostOperations: ExecutionItemStopped({0}, {1})", executionItemId, abortReason);
        }

        public void ExecutionItemAborted(int executionItemId)
        {
            Trace.TraceInformation("hostOperations: ExecutionItemAborted({0})", executionItemId);
        }

        public void ExecutionItemRunProgress(int executionItemId, string progressXml)
        {
            Trace.TraceInformation("hostOperations: ExecutionItemProgress({0}, {1})", executionItemId, progressXml);
        }


    }
}
