/*
 * Exception for an invalid reservation that passes only a message to the PCException base.
 */
using IXVEVO.PC.Common.Exceptions;

namespace IXVEVO.PC.BL.Reservations.Exceptions
{
    public class InvalidReservationException : PCException
    {
        public InvalidReservationException(string message): base(message)
        {}
    }
}
