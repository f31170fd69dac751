using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.CommunicatorFactory;
using IXVEVO.ALM.Lab.Agent.CommunicatorFactory.ServiceRegistry;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.HostPurposeToTestingToolGuildMap;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Task;
using IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.TaskInformation;
using IXVEVO.ALM.Lab.Agent.MaintenanceCommunication.CheckHost;
using IXVEVO.ALM.Lab.Agent.WCF.Common.GeneralUtilities;
using IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolCommunicationAPI;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication
{
    /// <summary>
    /// What check host and recover host share: checking one host purpose through its testing
    /// tool, the progress percentages and the final message of a maintenance task, and the
    /// progress sent when a maintenance task fails.
    /// </summary>
    public static class MaintenanceHelper
    {
        /// <summary>
        /// The first percentage of a maintenance task; the host purposes share the rest.
        /// </summary>
        private const int FIRST_PROGRESS = 25;

        private const string ACTIVATOR_NAME = "ALM Lab Service";

        /// <summary>
        /// Asks the testing tool of a host purpose to check the host. A tool registered for WCF is
        /// reached directly; any other one through the COM adapter, which learns from the context
        /// information which tool to check. Returns whether the host is ready for that tool, with
        /// the tool's message (or why it could not be asked) and its checks.
        /// </summary>
        public static bool CheckHost(HostPuroseToTestingToolGuid hostPurpose, string almServerUrl, string serverVersion,
                                     out string checkError, out Check[] checks)
        {
            checkError = null;
            checks = null;
            Guid testingToolGuid = hostPurpose.TestingToolGuid;
            Guid executorGuid = Utilities.IsTestingToolInstalled(testingToolGuid, almServerUrl) ? testingToolGuid : new Guid(Constants.ComAdapterGuid);

            IWCFTaskExecuter executor = null;
            try
            {
                executor = ServicesRegistry.Resolve<IWCFTaskExecuter>(Constants.WcftestingToolExecuterId, new { testingToolGuid = executorGuid });

                string message;
                if (!executor.TryConnectToService(out message, almServerUrl, false))
                {
                    checkError = string.Format("{0}: {1}", MaintenanaceMessages.CantConnetToTestingTool, message);
                    return false;
                }

                try
                {
                    IWCFTestingToolService testingTool = GetTestingToolService(executor);
                    testingTool.SetContextInformation(new CheckHostContextInfo(ACTIVATOR_NAME, testingToolGuid));
                    Result result = testingTool.CheckHost(almServerUrl, serverVersion);
                    if (result == null)
                    {
                        checkError = MaintenanaceMessages.CheckHostFailedWithNoValidResult;
                        return false;
                    }

                    CheckHostResult checkHostResult = result as CheckHostResult;
                    if (checkHostResult != null && checkHostResult.ChecksResult != null)
                    {
                        checks = checkHostResult.ChecksResult.Check;
                    }

                    if (!string.IsNullOrEmpty(result.Message))
                    {
                        checkError = result.Message;
                    }
                    else
                    {
                        checkError = result.IsSucess ? MaintenanaceMessages.CheckHostPurposeSucceeded : MaintenanaceMessages.CheckHostPurposeFailed;
                    }
                    return result.IsSucess;
                }
                finally
                {
                    executor.TryDisconnectFromService(false, out message, false);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError("Check host of {0} failed: {1}", hostPurpose.HostPurpose, e);
                checkError = string.Format("{0}: {1}", MaintenanaceMessages.CheckHostFailedUnknownException, e.Message);
                return false;
            }
            finally
            {
                if (executor != null)
                {
                    CommunicationFactory.ReleaseCommunicator(executor);
                }
            }
        }

        /// <summary>
        /// The percentage after done of total host purposes: from 25 (none) to 100 (all).
        /// </summary>
        public static int CalculateProgress(double done, int total)
        {
            if (total <= 0)
            {
                return 100;
            }
            return (int)(FIRST_PROGRESS + (100 - FIRST_PROGRESS) * done / total);
        }

        /// <summary>
        /// The final message of a check or recover: all succeeded (Info), some or all failed
        /// (Error, with each failed purpose and its error on a line of its own).
        /// </summary>
        internal static string GetFinishedMessage(IDictionary<string, CheckAndRecoverHostResult> hostPurposesInfo,
                                                IDictionary<string, string> errors, string prefix, out MessageType messageType)
        {
            string operation = prefix.TrimEnd('_');
            if (errors.Count == 0)
            {
                messageType = MessageType.Info;
                return string.Format(MaintenanaceMessages.FinishedAllPurposesSucceeded, operation);
            }

            messageType = MessageType.Error;
            string format = errors.Count >= hostPurposesInfo.Count ? MaintenanaceMessages.FinishedAllPurposesFailed : MaintenanaceMessages.FinishedAllPurposesSomeFailed;
            return string.Format(format, operation) + Environment.NewLine +
                   string.Join(Environment.NewLine, errors.Select(error => string.Format("{0}: {1}", error.Key, error.Value)));
        }

        /// <summary>
        /// The progress sent when a maintenance task fails: 100 percent, the error, and every host
        /// purpose of the task failed.
        /// </summary>
        public static MaintenanceExecutionItemProgressInfo CreateFailureOnMainteneaceTaskMessage(IMaintenanceTaskInformation maintenanceInfo, string errorMessage)
        {
            var progressInfo = new MaintenanceExecutionItemProgressInfo(100, errorMessage, MessageType.Error);
            if (maintenanceInfo != null)
            {
                foreach (HostPuroseToTestingToolGuid hostPurpose in maintenanceInfo.HostsPurposeGuid)
                {
                    progressInfo.AddHostPurposeStatus(hostPurpose.HostPurpose, HostPurposeStatus.Failed, null);
                }
            }
            return progressInfo;
        }

        /// <summary>
        /// The testing tool's service that the executor opened (the WCF executor's Proxy).
        /// </summary>
        private static IWCFTestingToolService GetTestingToolService(IWCFTaskExecuter executor)
        {
            PropertyInfo proxyProperty = executor.GetType().GetProperty("Proxy");
            return (IWCFTestingToolService)proxyProperty.GetValue(executor, null);
        }
    }
}
