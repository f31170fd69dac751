/*
 * Lets an exception or other object expose its original message text separately.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.Exceptions
{
    public interface IOriginalMessageProvider
    {
        string OriginalMessage { get; }
    }
}
