using System.Collections.Generic;
using System.ServiceModel.Dispatcher;

namespace IXVEVO.PC.ServiceModel.Errors
{
    /// <summary>
    /// Defines which midle ware error handlers are supported
    /// </summary>
    public enum ErrorsInterop
    {
        /// <summary>
        /// Middle ware supports no errors.
        /// </summary>
        None,
        /// <summary>
        /// Middle ware supports complete error handling interop as defined in Flush Error XML specification.
        /// </summary>
        Complete,
        /// <summary>
        /// Middle ware supports .NET exceptions only.
        /// </summary>
        NETOnly
    }
    /// <summary>
    /// Specifies algorithm for dependency injection of list of IErrorHandlers
    /// </summary>
    public interface IExternalErrorHandlers
    {
        /// <summary>
        /// Registered IErrorHandlers are exposed as List
        /// </summary>
        List<IErrorHandler> ErrorHandlers { get; set; }
    }
}
