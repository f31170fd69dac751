using System.Security.Principal;

namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util
{
    /// <summary>
    /// Security helpers for the named objects the agent shares with other sessions.
    /// </summary>
    public static class CryptoHelpers
    {
        /// <summary>
        /// The well-known "Everyone" group (World SID).
        /// </summary>
        public static SecurityIdentifier GetEveryoneAccount()
        {
            return new SecurityIdentifier(WellKnownSidType.WorldSid, null);
        }
    }
}
