using System;
using System.ServiceModel;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.ServiceModel.Errors
{
    /// <summary>
    /// Builds the data contract fault of the Complete interop mode: the detail is the exception's
    /// fault data contract (PCServiceException.DataContractType, else PCServiceExceptionData),
    /// whose Type names the exception the client rebuilds.
    /// </summary>
    public class FaultsProvider
    {
        public const string FAULT_ACTION = "http://IXVEVO.PC.ServiceModel/fault";

        public FaultException GetFaultFromException(Exception error)
        {
            var serviceException = error as PCServiceException;
            Type dataType = serviceException != null ? serviceException.DataContractType : typeof(PCServiceExceptionData);
            object data = Activator.CreateInstance(dataType, error);

            Type faultType = typeof(FaultException<>).MakeGenericType(dataType);
            return (FaultException)Activator.CreateInstance(faultType, data, new FaultReason(error.Message),
                                                            new FaultCode("Sender"), FAULT_ACTION);
        }
    }
}
