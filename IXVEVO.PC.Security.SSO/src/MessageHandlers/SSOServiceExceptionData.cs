/*
 * Declares a data contract exception payload for SSO services whose two constructors only forward
 * to the PCServiceExceptionData base, adding no members.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.Security.SSO.MessageHandlers
{
    [DataContract]
    public class SSOServiceExceptionData : PCServiceExceptionData
    {
        public SSOServiceExceptionData(Exception exception): base(exception)
        {
        }

        public SSOServiceExceptionData(): base()
        {
            
        }
    }
}
