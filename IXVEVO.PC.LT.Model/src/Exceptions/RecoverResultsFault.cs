/*
 * Data contract fault paired with RecoverResultsException; its constructors defer to
 * PCServiceExceptionData, one building from an exception.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.LT.Model.Exceptions
{
    [DataContract]
    public class RecoverResultsFault : PCServiceExceptionData
    {
        public RecoverResultsFault()
        {

        }

        public RecoverResultsFault(Exception exception) : base(exception)
        {

        }
    }
}
