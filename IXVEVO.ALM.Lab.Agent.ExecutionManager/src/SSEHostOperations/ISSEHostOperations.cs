namespace IXVEVO.ALM.Lab.Agent.ExecutionManager.SSEHostOperations
{
    /// <summary>
    /// The host's operations on the server: reporting (ISSEHostReporter) and getting execution
    /// items (ISSEGetExecutionItem).
    /// </summary>
    public interface ISSEHostOperations : ISSEHostReporter, ISSEGetExecutionItem
    {
    }
}
