/*
 * Defines one operation that returns a task as an XML string.
 */
namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.XmlTasks
{
    public interface IXmlTask
    {
        string GetXmlTask();
    }
}
