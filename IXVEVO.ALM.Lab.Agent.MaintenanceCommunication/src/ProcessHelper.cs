using System;
using System.Diagnostics;
using System.IO;

namespace IXVEVO.ALM.Lab.Agent.MaintenanceCommunication
{
    /// <summary>
    /// Finds running processes.
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// The first running process with this name whose executable is the given file, or null.
        /// A process whose executable cannot be read (another user's, already exited) is skipped.
        /// </summary>
        public static Process GetProcessByNameAndLocation(string processName, string exePath)
        {
            if (string.IsNullOrEmpty(processName) || string.IsNullOrEmpty(exePath))
            {
                return null;
            }

            string wantedPath = Path.GetFullPath(exePath);
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                try
                {
                    if (string.Equals(Path.GetFullPath(process.MainModule.FileName), wantedPath, StringComparison.OrdinalIgnoreCase))
                    {
                        return process;
                    }
                }
                catch (Exception e)
                {
                    Trace.WriteLine(string.Format("Cannot read the executable of process {0}: {1}", process.Id, e.Message));
                }
                process.Dispose();
            }
            return null;
        }
    }
}
