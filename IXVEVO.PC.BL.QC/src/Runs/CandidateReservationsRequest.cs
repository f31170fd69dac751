/*
 * Builds the request for candidate reservations as keyed values whose keys match the property
 * names exactly, including their casing. Getters convert what is stored, so a null amount reads as
 * 0.
 */
using System;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Runs
{
    /// <summary>
    /// Payload of the test-instance command getcandidatereservations.
    /// </summary>
    public class CandidateReservationsRequest : Resource, ICandidateReservationsRequest
    {
        public int DurationInMinutes
        {
            get { return Convert.ToInt32(this["DurationInMinutes"]); }
            set { this["DurationInMinutes"] = value; }
        }

        public bool VUDSMode
        {
            // Convert.ToBoolean reads a stored string such as "true" or "False" regardless of
            // case, and a null value reads as false.
            get { return Convert.ToBoolean(this["VUDSMode"]); }
            set { this["VUDSMode"] = value; }
        }

        public int TestId
        {
            get { return Convert.ToInt32(this["TestId"]); }
            set { this["TestId"] = value; }
        }

        public int VUDsAmount
        {
            get { return Convert.ToInt32(this["VUDsAmount"]); }
            set { this["VUDsAmount"] = value; }
        }
    }
}
