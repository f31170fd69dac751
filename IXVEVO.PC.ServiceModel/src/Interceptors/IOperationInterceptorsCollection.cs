using System.Collections.Generic;

namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Specifies that interface suppors multiple IOperationInterceptor interceptors.
    /// </summary>
    public interface IOperationInterceptorsCollection
    {
        /// <summary>
        /// IOperationInterceptor interceptors
        /// </summary>
        List<IOperationInterceptor> Interceptors { get; set; }
    }
}
