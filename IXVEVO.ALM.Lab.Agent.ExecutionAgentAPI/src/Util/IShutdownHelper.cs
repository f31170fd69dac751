/*
 * Machine shutdown contract: gets the shutdown privilege, starts or aborts a shutdown, and returns
 * an unsigned error code.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Util
{
    public interface IShutdownHelper
    {
        void GetPrivilegeForShutdown();

        bool InitiateSystemShutdown();

        bool AbortSystemShutdown();

        uint GetLastErrors();
    }
}
