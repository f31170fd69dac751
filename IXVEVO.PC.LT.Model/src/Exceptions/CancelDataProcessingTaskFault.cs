/*
 * Data contract fault paired with CancelDataProcessingTaskException; both constructors defer to
 * PCServiceExceptionData, one building from an exception.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
  [DataContract]
  public class CancelDataProcessingTaskFault : PCServiceExceptionData
  {
    public CancelDataProcessingTaskFault()
    {
    }

    public CancelDataProcessingTaskFault(Exception exception)
      : base(exception)
    {
    }
  }
}
