using System;
using System.Diagnostics;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    /// <summary>
    /// Ends the processes of a legacy testing tool by their names (Constants.PROCESS_NAME_*), so a
    /// hung tool does not block the next run.
    /// </summary>
    public static class KillTestingTool
    {
        public static void KillQuickTestPro()
        {
            KillProcesses(Constants.PROCESS_NAME_QTP, Constants.PROCESS_NAME_QTP_AUTOMATION, Constants.PROCESS_NAME_QTP_REMOTE_AGENT, Constants.PROCESS_NAME_UFT);
        }

        public static void KillVapiTest()
        {
            KillProcesses(Constants.PROCESS_NAME_VAPI_XP);
        }

        public static void KillSystemTest()
        {
            KillProcesses(Constants.PROCESS_NAME_SYSTEM_TEST);
        }

        public static void KillServiceTest()
        {
            KillProcesses(Constants.PROCESS_NAME_SERVICE_TEST_EXECUTER);
        }

        public static void KillQAInspectTest()
        {
            KillProcesses(Constants.PROCESS_NAME_QA_INSPECT);
        }

        /// <summary>
        /// Kills the process and waits for it to end; a process that has already ended is skipped.
        /// </summary>
        public static void KillTestingToolProcess(Process process)
        {
            try
            {
                if (!process.HasExited)
                {
                    Trace.TraceInformation("Killing the testing tool process {0} ({1})", process.ProcessName, process.Id);
                    process.Kill();
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceWarning("Could not kill the testing tool process: {0}", ex.Message);
            }
        }

        private static void KillProcesses(params string[] processNames)
        {
            foreach (string processName in processNames)
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    using (process)
                    {
                        KillTestingToolProcess(process);
                    }
                }
            }
        }
    }
}
