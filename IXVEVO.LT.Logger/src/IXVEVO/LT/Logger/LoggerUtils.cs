/*
 * Writes a warning entry to the Windows Application event log under the IXVEVO.LT.Logger source,
 * creating that source first if it is absent.
 */
using System;

namespace IXVEVO.LT.Logger
{
    /// <summary>
    /// Static helper class with static utils methods.
    /// </summary>
    internal static class LoggerUtils
    {
        /// <summary>
        /// Writes error to default windows event log, 
        /// with the desired message.
        /// </summary>
        internal static void WriteErrorToEventLog(string message, Exception exception, ref bool alreadyLogged)
        {
            // The caller owns the flag, so each flag allows one successful entry.
            if (alreadyLogged)
                return;

            try
            {
                if (!System.Diagnostics.EventLog.SourceExists("IXVEVO.LT.Logger"))
                {
                    System.Diagnostics.EventLog.CreateEventSource("IXVEVO.LT.Logger", "Application");
                }

                System.Diagnostics.EventLog eventLog = new System.Diagnostics.EventLog("Application", ".", "IXVEVO.LT.Logger");
                // Only the exception's Message is added, not its stack trace.
                if (exception == null)
                    eventLog.WriteEntry(message, System.Diagnostics.EventLogEntryType.Warning);
                else
                    eventLog.WriteEntry(message + " " + exception.Message, System.Diagnostics.EventLogEntryType.Warning);
                // The flag is set only after a successful write. Any failure is swallowed and
                // leaves the flag false, so a later call tries again.
                alreadyLogged = true;
            }
            catch
            {
            }
        }
    }
}
