using System;
using System.Reflection;


namespace IXVEVO.PC.ServiceModel.Interceptors
{
    /// <summary>
    /// Specifies that interface provides custom server side logic before and after service operation.
    /// </summary>
    public interface IOperationInterceptor
    {
        /// <summary>
        /// Provides custom server side logic befoe service operations.
        /// </summary>
        /// <param name="operation">Service method info</param>
        /// <param name="inputs">Method parameters array</param>
        void BeforeOperation(MethodInfo operation, object[] inputs);
        /// <summary>
        /// Provides custom server side logic after service operations.
        /// </summary>
        /// <param name="operation">Service method info</param>
        /// <param name="outputs">Method out parameters array</param>
        /// <param name="returnValue">Method method return value</param>
        void AfterOperation(MethodInfo operation, object[] outputs, object returnValue);
        /// <summary>
        /// Provides custom server side logic when there is exception while service invocation
        /// </summary>
        /// <param name="operation">Service method info</param>
        /// <param name="inputs">Method parameters array</param>
        /// <param name="error">Method error exception</param>
        void OperationFailed(MethodInfo operation, object[] inputs, Exception error);
    }
}
