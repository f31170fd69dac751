using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
  /// <summary>
  /// Represents an Load Test exceptions for load test service
  /// </summary>
  [DataContract]
  public class RunDoesNotExistFault : PCServiceExceptionData
  {
    public RunDoesNotExistFault()
    {

    }

    public RunDoesNotExistFault(Exception exception) : base(exception)
    {

    }
  }
}
