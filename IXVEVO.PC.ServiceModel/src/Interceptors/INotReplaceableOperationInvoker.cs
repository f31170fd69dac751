using System.ServiceModel.Dispatcher;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Marks an invoker that ManagedServiceHost leaves in place instead of wrapping it in an
    /// OperationInvoker.
    /// </summary>
    public interface INotReplaceableOperationInvoker : IOperationInvoker
    {
    }
}
