/*
 * Names the shared activity-context entries and the activity names as string constants, so the
 * activities read and write matching keys.
 */
namespace IXVEVO.ALM.Lab.Agent.WCF.WCFTestingToolExecutor
{
    public class ContextParameters
    {
        /// <summary>
        /// The release activity compares this with Context.UID to decide whether to use its own
        /// fields instead of context entries.
        /// </summary>
        public const string EmtpyContext = "EmptyContext";
        public const string ReservingKey = "ReservingKey";
        public const string TaskInformation = "TaskInformation";
        public const string Proxy = "Proxy";
        public const string ResponseService = "ResponseService";
        public const string RunActivityName = "RunActivity";
        public const string ReleaseTestingToolActivityName = "ReleaseTestingToolActivity";
        public const string ReserveTestingToolActivityName = "ReserveTestingToolActivity";
        public const string SetContextInformationActivityName = "SetContextInformationActivity";
        public const string ChainActivity = "ChainActivity";
        public const string StopActivity = "StopActivity";
        public const string CanceledActivity = "CanceledActivity";
    }
}
