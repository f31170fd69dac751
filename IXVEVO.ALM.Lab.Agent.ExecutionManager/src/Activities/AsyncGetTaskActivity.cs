/*
 * Polls the server for execution items in a loop on its own activity thread, decrypts and logs
 * each batch, then hands each item to the task manager, either as a new task or as an update to an
 * existing one. Before polling, it posts the host version; a failure there propagates out of
 * DoExecute and no polling happens. HandleNewExecutionItemError sorts the errors: fetch errors are
 * only logged, while failures on a fetched batch or item are reported through the message sender
 * as progress, started/finished or host-failed messages. After a failed poll, the loop waits on an
 * event that cancellation signals, so stopping does not have to sit out the delay.
 */
using System.Diagnostics;
using System.Threading;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory;
using IXVEVO.ALM.Lab.Agent.Common.Util;
using IXVEVO.ALM.Lab.Agent.Common.VersionValidator;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Messaging;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.TaskProcesesor;
using IXVEVO.PC.Activation.Activities;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations;
using IXVEVO.PC.Security.SSO;
using System;
using System.Security.Cryptography;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionManager.ConnectionProvider;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using System.Security.Principal;
using IXVEVO.PC.BL.RemoteExceptions;


namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.Activities
{
    public class AsyncGetTaskActivity : AsyncActivity
    {
        // wait time to in case the exception is VersionIncompatibleException
        private const int VERSION_INCOMPATIBLE_WAIT_MINUTES = 15;
        /// <summary>
        /// Set at the start of DoExecute and used by every poll; it is null until then.
        /// </summary>
        private ISSEHostOperations _hostOperations;

        /// <summary>
        /// Starts unsignaled, so WaitOne normally runs to its timeout. OnActivityCanceled sets it,
        /// so a pending or next wait returns at once. Because it is auto-reset, one Set releases
        /// only one wait.
        /// </summary>
        private readonly AutoResetEvent _waitBeforeContinuingPolling = new AutoResetEvent(false);

        public AsyncGetTaskActivity()
        {
            ActivityCanceled += OnActivityCanceled;
        }

        private void OnActivityCanceled(object sender, EventArgs e)
        {
            // Wakes the retry wait in DoExecute, after which the loop sees Canceled and exits. If
            // no wait is pending, the signal stays set and the next WaitOne returns immediately.
            _waitBeforeContinuingPolling.Set();
        }

        /// <summary>
        /// Reports a failure on a fetched batch or item. An ExecutionItemException supplies the
        /// item ID and is replaced by its inner exception for all messages; any other exception is
        /// reported against Constants.EmptyExecutionItemId. Maintenance items get started, 100%
        /// error progress and finished messages and no host-failed message. Other items get a
        /// RunFailure progress (only when the ID is known) followed by a HostFailedMessage whose
        /// cause code comes from ExecutionFailureCause.
        /// </summary>
        private void NotifyOnHostFailure(Exception ex, bool isMaintenance = false)
        {
            IMessageSender messageSender = ActivityExtensionsMethods.GetMessageSender();
            int executionItemId = Constants.EmptyExecutionItemId;
            
            // use the InnerException in order to be consistent, LabManagement wise,
            // when reporting the problem

            if( ex is ExecutionItemException)
            {
                executionItemId = ((ExecutionItemException) ex).ExecutionItemId;
                ex = ex.InnerException;

                if( isMaintenance )
                {
                    // Applies only for Maintenance Runsets. 
                    // At this point, we only know the Execution Item ID, so SSEHostReporter will upload the host failure as a log.
                    // We need to send a progress message in order to update the run step to the "Failed", 
                    // or MaintenanceRunset.HostOperationRunStep will hang on polling.  
                    // 
                    // we should send the 3 messages each after the other in order to 
                    // accommodate the order of activation 
                    messageSender.Send(new ExecutionItemStartedMessage(executionItemId, executionItemId));
                    messageSender.Send(new ExecutionItemProgressMessage(executionItemId, new MaintenanceExecutionItemProgressInfo(100, ex.Message, MessageType.Error)));
                    messageSender.Send(new ExecutionItemFinishedMessage(executionItemId));                    
                    
                    
                }
                else
                {
                    messageSender.Send(new ExecutionItemProgressMessage(executionItemId,
                    new TestExecutionItemProgressInfo(ProgressStatus.RunFailure, ex.Message)));
                }
            }
            
            
            if (!isMaintenance)
            {
                ExecutionFailureCause.FailureCauses cause = ExecutionFailureCause.FromException(ex);
                // Example: an ExecutionManagerIsStoppingException from VerifyAgentNotStopping is
                // not wrapped, so it arrives here with the empty item ID, and this is the only
                // message sent.
                messageSender.Send(new HostFailedMessage(executionItemId, HostUtilities.HostName, (int)cause, ex.Message));
            }
        }

        /// <summary>
        /// Runs until cancellation. A poll that returns content is handled at once. The loop itself
        /// adds no delay after a poll that succeeds, whether or not it returned an item.
        /// </summary>
        protected override void DoExecute()
        {
            LoggerProvider.Logger.ActivityNameForCurrentThread = "Task Getter";
            
            Trace.WriteLine("Polling started");
            _hostOperations = ActivityExtensionsMethods.GetHostOperations();

            // POST host version/compatibility version
            SendVersion();
        
            while (!Canceled)
            {
                // Reset each round so the catch knows whether the error came from the fetch
                // (false) or from handling what was fetched (true).
                bool gotTaskFromServer = false;
                try
                {
                    string encriptedXml;
                    gotTaskFromServer = GetTaskFromAlmServer(out encriptedXml);

                    if (gotTaskFromServer)
                    {
                        // Checked after the fetch, so a batch received during shutdown goes down
                        // the fetched-item error path instead of reaching the task manager.
                        VerifyAgentNotStopping();
                        HandleExecutionItem(encriptedXml);
                    }                    
                }
                catch (ForbiddenException)
                {
                    Trace.TraceError("Lab Service version {0} is incompatible with ALM server. Update your Lab Service.", VersionValidator.GetVersion());
                    Trace.TraceInformation("Waiting {0} minutes before continuing polling...", VERSION_INCOMPATIBLE_WAIT_MINUTES);
                    // 15 * 60 * 1000 ms = 900,000 ms, the 15 minutes of
                    // VERSION_INCOMPATIBLE_WAIT_MINUTES; a cancel cuts it short.
                    _waitBeforeContinuingPolling.WaitOne(15 * 60 * 1000);
                }
                catch (Exception ex)
                {
                    HandleNewExecutionItemError(gotTaskFromServer, ex);                
                    Trace.TraceInformation("Waiting 30 seconds before continuing polling...");
                    // Waits 30,000 ms unless cancellation signals the event first.
                    _waitBeforeContinuingPolling.WaitOne(30 * 1000);
                }
            }

            Trace.TraceInformation("Polling has been stopped.");            
        }

        /// <summary>
        /// Posts the host version once before polling. A ServerUnavailableException is replaced by
        /// one whose message names the configured ALM URI and adds proxy guidance; other exceptions
        /// are rethrown unchanged. Either way the exception leaves DoExecute.
        /// </summary>
        private void SendVersion()
        {
            using (VersionValidator validator = new VersionValidator())
            {
                try
                {
                    validator.SendHostVersion();
                }
                catch (Exception ex)
                {
                    string serverUnavilableMsg = ex.Message;

                    var exceptionType = ex.GetType().Name;

                    // Compared by simple type name rather than by type, so a class of that name
                    // from any namespace matches.
                    if (exceptionType == "ServerUnavailableException")
                    {
                        var sseHostConfiguration = (SSEHostConfiguration)HostUtilities.AgentConfiguration.GetSection("HostConfig");
                        // give more information regarding proxy server
                        string moreInformation = string.Format(_proxyErroMsg, Environment.NewLine);

                        // moreInformation was already formatted with newlines, so its {0} marks
                        // are gone and the only placeholder left is the server's: the result is
                        // "Cannot connect to server " plus the URI, then two line breaks and the
                        // proxy text.
                        serverUnavilableMsg = string.Format(_serverUnavilableMsg + moreInformation, sseHostConfiguration.AlmUri);
                        throw new ServerUnavailableException(serverUnavilableMsg);
                    } 
                        
                    throw;
                }
                    
            }
        }

        /// <summary>
        /// Its {0} marks stand for Environment.NewLine and are filled before the text is appended
        /// to _serverUnavilableMsg; SendVersion and HandleNewExecutionItemError both build the same
        /// message this way.
        /// </summary>
        private static string _proxyErroMsg = @"{0}{0}If your host uses a proxy server to connect to the internet, make sure you have configured the Lab Service agent to use the proxy server.{0}To configure the agent to use this proxy, modify the file IXVEVO.ALM.Lab.Agent.RemoteService.exe.config (located in the Lab Service installation path) to include the proxy section.{0}For more information about how to add a proxy section to the configuration file, refer to Microsoft Developer Network (MSDN) documentation on the topic: {0}defaultProxy Element (Network Settings).";
        private static string _serverUnavilableMsg = "Cannot connect to server {0}";

        /// <summary>
        /// Called after a successful fetch, so the exception it throws is handled as a failure on a
        /// fetched item.
        /// </summary>
        private void VerifyAgentNotStopping()
        {
            if (Canceled)
            {
                throw new ExecutionManagerIsStoppingException("Execution Agent service is stopping.");
            }
        }

        /// <summary>
        /// An item the host cannot decrypt means the server has no key of this host: only logged.
        /// Other errors on a fetched item notify the server. Fetch errors are only logged, with
        /// extra guidance for unreachable servers and proxy authentication.
        /// </summary>
        private void HandleNewExecutionItemError(bool gotTaskFromServer, Exception exception, bool isMaintenance = false)
        {
            if (exception is CryptographicException)
            {
                Trace.TraceInformation("Host was not registered with server: {0}", exception.Message);
            }
            else if (gotTaskFromServer)
            {
                Trace.TraceError("Error processing new task {0}", exception);
                NotifyOnHostFailure(exception, isMaintenance);
            }
            else
            {
                string errorMsg = exception.Message;
                // Builds the same URI-plus-proxy text as SendVersion, but only for the log;
                // nothing is rethrown and polling continues.
                if (exception is ServerUnavailableException)
                {
                    var sseHostConfiguration = (SSEHostConfiguration)HostUtilities.AgentConfiguration.GetSection("HostConfig");
                    // give more information regarding proxy server
                    string moreInformation = string.Format(_proxyErroMsg, Environment.NewLine);

                    errorMsg = string.Format(_serverUnavilableMsg + moreInformation, sseHostConfiguration.AlmUri);

                    Trace.TraceError("Error getting task {0}", errorMsg);

                }
                else if (exception is ProxyAuthenticationRequiredException)
                {
                    // Logs the resource text in place of the exception message.
                    errorMsg = Messages.ProxyAuthenticaionError;
                    Trace.TraceError("Error getting task {0}", errorMsg);
                }
                else
                {
                    Trace.TraceError("Error getting task {0}", exception.Message);
                }
                
            }
        }

        public override bool WaitForEndExecuteInCancel
        {
            get { return true; }
        }

        /// <summary>
        /// Only items that start a test are touched. When the server address cannot be taken from
        /// the item, the agent's configured ALM URI is written into the item's connection info.
        /// </summary>
        private void UpdateExecutionItemAlmUrl(ExecutionItem executionItem)
        {
            String almServerUrl;
            if (executionItem.TestExecutionItemStart != null &&  !ActivityExtensionsMethods.TryGetAlmServerFromExecutionItem(executionItem, out almServerUrl))
            {
                executionItem.TestExecutionItemStart.Core.TestingToolCommonInfo.ConnectionInfo.ALMServerAddress =
                    ActivityExtensionsMethods.AlmConnectionDetails.AlmUri;
            }
        }

        /// <summary>
        /// Decrypts and deserializes the whole batch, then handles the items in order. Decryption
        /// and deserialization failures reach DoExecute's catch, where a CryptographicException is
        /// only logged. A failure inside an item's try is caught for that item, so later items
        /// still run.
        /// </summary>
        private void HandleExecutionItem(string encryptedXmlString)
        {
            string xmlString = CryptoUtilities.Decrypt(encryptedXmlString);
            LogExecutionItemXml(xmlString);
            ExecutionItem[] executionItems = CommunicatorFactory.CommunicatorFactory.CommunicationFactory.DeserializeExecutionItems(xmlString);

            foreach (ExecutionItem executionItem in executionItems)
            {
                // int.Parse and the URL update run outside the per-item try. A non-numeric ID or
                // an error there ends the whole batch through DoExecute's catch and is reported
                // with the empty item ID.
                int executionItemId = int.Parse(executionItem.ExecutionItemId);
                UpdateExecutionItemAlmUrl(executionItem);
                ITask task = null;

                try
                {
                    // An item carrying an operation updates an existing task; any other item
                    // becomes a new task.
                    if (executionItem.TestExecutionItemOperation != null)
                    {
                        HandleExecutionItemOperation(executionItem);
                    }
                    else
                    {
                        // create task and add it to task manager
                        task = new Task.Task(executionItem);
                        ActivityExtensionsMethods.GetTaskManager().AddTask(task);
                    }
                }
                catch (Exception ex)
                {
                    // Maintenance is detected only when the task was constructed. A failure in the
                    // Task constructor or in an operation update leaves task null and takes the
                    // non-maintenance path. FinalizeTask runs on a task whose AddTask failed.
                    bool IsMaintenanceTask = false;
                    if (task != null)
                    {
                        task.FinalizeTask();
                        IsMaintenanceTask = (task.ExecutionItem.Type == ExecutionItemType.hpalmcheckhost ||
                            task.ExecutionItem.Type == ExecutionItemType.hpalmrecoverhost ||
                            task.ExecutionItem.Type == ExecutionItemType.hpalmreboot);
                    }
                    // Wrapping carries the item ID to NotifyOnHostFailure, which unwraps it again.
                    // Passing true routes the error to the notify path.
                    HandleNewExecutionItemError(true, new ExecutionItemException(ex, executionItemId), IsMaintenanceTask);
                }
                
            }
        }

        private void HandleExecutionItemOperation(ExecutionItem executionItem)
        {
            // update task according operation type
            ActivityExtensionsMethods.GetTaskManager().UpdateTask(executionItem);
        }

        /// <summary>
        /// Returns true only for a non-empty response; null or empty means there is no work.
        /// </summary>
        private bool GetTaskFromAlmServer(out string encriptedXml)
        {
            encriptedXml = _hostOperations.GetExecutionItem("getExecutionItem", HostUtilities.HostName, VersionValidator.GetVersion(), VersionValidator.GetCompatibilityVersion());

            // Logs at most 30 characters: a 12-character response is logged whole and a
            // 500-character one as its first 30, while null or empty logs an empty string.
            string encriptedXmlFirstChars = string.IsNullOrEmpty(encriptedXml) ? "" : encriptedXml.Substring(0, Math.Min(encriptedXml.Length, 30));
            Trace.WriteLine(string.Format("getExecutionItem returned (first 30 characters): {0}", encriptedXmlFirstChars));

            return !string.IsNullOrEmpty(encriptedXml);
        }

        /// <summary>
        /// Writes the decrypted XML to the trace with the text between each &lt;Password&gt; and
        /// &lt;/Password&gt; removed, leaving empty tags. Any exception is logged as a warning, so
        /// logging never stops item handling.
        /// </summary>
        private static void LogExecutionItemXml(string xmlString)
        {
            try
            {
                if (string.IsNullOrEmpty(xmlString))
                {
                    return;
                }

                string newXmlString = xmlString;
                int startIndex = newXmlString.IndexOf("<Password>");

                while (startIndex != -1)
                {
                    startIndex += "<Password>".Length;
                    int endIndex = newXmlString.IndexOf("</Password>", startIndex);
                    if (endIndex == -1)
                    {
                        break;
                    }
                    newXmlString = newXmlString.Remove(startIndex, endIndex - startIndex);
                    // Example: in "<Password>abc</Password><Password>x</Password>" the first pass
                    // removes "abc". The search then restarts at the same index, now on
                    // "</Password>", finds the second tag, and removes its "x" next.
                    startIndex = newXmlString.IndexOf("<Password>", startIndex);
                }

                Trace.WriteLine(newXmlString);
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Failed to log execution item xml: {0}", ex);
            }
        }

        protected override void DoShutdown()
        {
            // Nothing to do here.
        }
    }
}
