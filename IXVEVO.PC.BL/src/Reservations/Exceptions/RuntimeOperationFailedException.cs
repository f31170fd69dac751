/*
 * Carries details of a failed runtime operation in the exception's Data dictionary, under fixed
 * keys for the raw failure reason, a reservation id and a run id, and exposes them as typed
 * properties. FailParsedReasons turns the raw reason XML into a list of summary messages through
 * ParseReasonsXml. ParseReasonsXml may look up the reservation to supply its time window. The
 * resulting list is stored back in Data so later reads skip the parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using IXVEVO.PC.Common.Exceptions;
using IXVEVO.PC.BL.Api;
using IXVEVO.PC.QC.Common.ReasonsManagement;

namespace IXVEVO.PC.BL.Reservations.Exceptions
{
    [Serializable]
    public class RuntimeOperationFailedException : PCRemoteException
    {
        /// <summary>
        /// Keys into Data; each property below returns null while its key is absent.
        /// </summary>
        private static string FAIL_PARSED_REASONS = "fail_parsed_reasons";
        private static string FAIL_REASON = "fail_reason";
        private static string RESERVATION_ID = "reservation_id";
        private static string RUN_ID = "run_id";

        public RuntimeOperationFailedException(string message, Exception inner)
            : base(message, inner)
        {
        }

        public RuntimeOperationFailedException(
          SerializationInfo info,
          StreamingContext context)
            : base(info, context)
        {
        }

        public RuntimeOperationFailedException(string message)
            : base(message)
        {
        }

        public RuntimeOperationFailedException()
        {
        }

        public List<string> FailParsedReasons
        {
            get
            {
                List<string> failReasons = null;

                // The parsed list is cached only when a failure reason exists; with no reason the
                // property returns null and checks again on the next read.
                if (!Data.Contains(FAIL_PARSED_REASONS))
                {
                    if (!string.IsNullOrEmpty(FailReason))
                    {
                        failReasons = ParseReasonsXml();
                        Data[FAIL_PARSED_REASONS] = failReasons;
                    }
                }
                else
                {
                    failReasons = (List<string>)Data[FAIL_PARSED_REASONS];
                }

                return failReasons;
            }
        }

        /// <summary>
        ///  parses and loads xml, returns all summary reasons
        /// </summary>
        private List<string> ParseReasonsXml()
        {
            ReasonDataManager reasonManager = new ReasonDataManager();
            List<string> result = new List<string>();

            int reservationId = -1;
            // Only a string value that parses as an integer selects the reservation branch; any
            // other value, or none, falls back to loading the XML alone.
            if (Data[RESERVATION_ID] != null && int.TryParse(Data[RESERVATION_ID] as string, out reservationId))
            {
                IReservation reservation = BLRegistry.Resolve<IReservationBL>().Get(reservationId);

                // Duration is end minus start, e.g. 10:00 to 12:00 gives two hours.
                TimeSpan duration = new TimeSpan(reservation.ReservationEndTime.Ticks - reservation.ReservationStartTime.Ticks);

                reasonManager.LoadReasonsFromXML(FailReason,
                    reservation.ReservationStartTime,
                    reservation.ReservationEndTime,
                    duration,
                    reservation.ReservationStartTime + TimeSpan.FromMinutes(1),
                    reservation.ReservationStartTime);
            }
            else
            {
                reasonManager.LoadReasonsFromXML(FailReason);
            }

            // Each summary reason contributes one message, built by its main message from the
            // reason itself.
            ICollection<SummaryReason> reasons = reasonManager.GetAllResourceAndLicenseSummaryReasons();

            foreach (var summaryReason in reasons)
            {
                result.Add(summaryReason.MainMessage.GetMessageFromSummaryReason(summaryReason));
            }

            return result;
        }

        public string FailReason
        {
            get
            {
                if (Data.Contains(FAIL_REASON))
                {
                    return Data[FAIL_REASON].ToString();
                }
                return null;
            }
        }

        public int? ReservationId
        {
            get
            {
                if (Data.Contains(RESERVATION_ID))
                {
                    // Unlike ParseReasonsXml, this parses the value's text form, so a non-numeric
                    // entry throws instead of yielding null.
                    return int.Parse(Data[RESERVATION_ID].ToString());
                }
                return null;
            }
        }

        public int? RunId
        {
            get
            {
                if (Data.Contains(RUN_ID))
                {
                    return int.Parse(Data[RUN_ID].ToString());
                }
                return null;
            }
        }
    }
}
