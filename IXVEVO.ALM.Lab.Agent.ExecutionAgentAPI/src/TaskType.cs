/*
 * Task purpose kinds held by ITaskInformation.TaskPurpose: Com, Wcf or Maintenance.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionAgentAPI
{
    public enum TaskType
    {
        Com,
        Wcf,
        Maintenance
    }
}
