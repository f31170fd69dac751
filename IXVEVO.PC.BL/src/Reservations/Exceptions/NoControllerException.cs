/*
 * An exception for a reservation with no controller; its constructor writes the details to the
 * given logger, not into the exception message.
 */
using System;
using IXVEVO.PC.Common.Exceptions;
using IXVEVO.LT.Logger;

namespace IXVEVO.PC.BL.Reservations.Exceptions
{
    [Serializable]
    public class NoControllerException : PCException
    {
        public NoControllerException(ILTLogger logger, IReservation reservation)
        {
            // A null reservation still logs, with a generic message in place of the ID and times.
            if (reservation == null)
            {
                logger.Error("No controller was found and the reservation is empty");
            }
            else
            {
                logger.Error(String.Format("No controller was found in the following reservation ID{0},start time {1}, end time {2}",
                    reservation.ID, reservation.ReservationStartTime, reservation.ReservationEndTime));
            }
        }
    }
}
