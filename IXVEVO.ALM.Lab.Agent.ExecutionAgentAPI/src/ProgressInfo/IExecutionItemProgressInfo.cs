/*
 * Returns an untyped progress object for an execution item, given its numeric id.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI.ProgressInfo
{
    public interface IExecutionItemProgressInfo
    {
        object GetExecutionItemProgressClass(int executionItemId);
    }
}
