/*
 * An exception whose constructor logs an error telling the caller to supply authentication
 * parameters through SetAuthenticationParams.
 */
using System;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.BL.Reservations.Exceptions
{
    [Serializable]
    public class NoAuthenticationException : PCException
    {
        public NoAuthenticationException(ILTLogger logger)
        {
            logger.Error("No authentication parameters were provided use SetAuthenticationParams");
        }
    }

}
