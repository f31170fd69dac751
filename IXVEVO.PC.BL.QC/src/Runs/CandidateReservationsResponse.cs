/*
 * Wraps the answer to a candidate-reservation check as keyed values named like the properties.
 * Each value is read through Convert, so a value arriving as the string "1" still reads as the int
 * 1.
 */
using System;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Runs
{
    /// <summary>
    /// Answer of the test-instance command getcandidatereservations.
    /// </summary>
    public class CandidateReservationsResponse : Resource, ICandidateReservationsResponse
    {
        public bool IsNewReservationPossible
        {
            // A null flag reads as false, so an answer without a value reports that no new
            // reservation is possible.
            get { return Convert.ToBoolean(this["IsNewReservationPossible"]); }
            set { this["IsNewReservationPossible"] = value; }
        }

        public string ReservationReasons
        {
            get { return Convert.ToString(this["ReservationReasons"]); }
            set { this["ReservationReasons"] = value; }
        }

        public string ReservationIds
        {
            // Returned as one string exactly as stored. Convert.ToString yields an empty string
            // rather than null for a null value, so callers can test for emptiness without a null
            // check.
            get { return Convert.ToString(this["ReservationIds"]); }
            set { this["ReservationIds"] = value; }
        }

        public string ReservationStatuses
        {
            get { return Convert.ToString(this["ReservationStatuses"]); }
            set { this["ReservationStatuses"] = value; }
        }

        public int SuccessStatus
        {
            get { return Convert.ToInt32(this["SuccessStatus"]); }
            set { this["SuccessStatus"] = value; }
        }

        public int TestDemandVusers
        {
            get { return Convert.ToInt32(this["TestDemandVusers"]); }
            set { this["TestDemandVusers"] = value; }
        }

        public int TestDemandHostsNumber
        {
            get { return Convert.ToInt32(this["TestDemandHostsNumber"]); }
            set { this["TestDemandHostsNumber"] = value; }
        }

        public string TestDemandHosts
        {
            get { return Convert.ToString(this["TestDemandHosts"]); }
            set { this["TestDemandHosts"] = value; }
        }
    }
}
