/*
 * Data contract fault paired with TempResultsDeletedException; both constructors defer to
 * PCServiceExceptionData, one building from an exception.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [DataContract]
    public class TempResultsDeletedFault : PCServiceExceptionData
    {
        public TempResultsDeletedFault()
        {

        }

        public TempResultsDeletedFault(Exception exception) : base(exception)
        {

        }
    }
}
