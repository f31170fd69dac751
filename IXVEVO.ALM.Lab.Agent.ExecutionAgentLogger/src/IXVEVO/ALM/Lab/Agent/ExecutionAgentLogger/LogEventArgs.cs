/*
 * Event data that carries one log message as a read-only string, set once by the constructor.
 */
using System;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentLogger
{
    public class LogEventArgs : EventArgs
    {
        public readonly string LogMessage;

        public LogEventArgs(string logMessage) 
        {
            this.LogMessage = logMessage;
        }
    }
}
