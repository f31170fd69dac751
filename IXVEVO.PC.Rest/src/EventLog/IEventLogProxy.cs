/*
 * Contract for writing one event-log entry to the server.
 */
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.BL.EventLog;

namespace IXVEVO.PC.Rest.EventLog
{
    public interface IEventLogProxy
    {
        void Write(EventLogData data);
    }
}
