/*
 * Carries the fields of a new reservation as keyed values on the base resource, each property
 * reading and writing one snake_case key. Getters convert whatever is stored, so a value set as
 * the string "30" still reads back as the int 30.
 */
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.Rest;
using System;

namespace IXVEVO.PC.BL.QC.Reservations
{
    /// <summary>
    /// What the newfordp command needs to make a Data Processor reservation, sent as plain keys.
    /// </summary>
    public class ReservationCreationData : Resource, IReservationCreationData
    {
        public int Duration
        {
            // Convert.ToInt32 turns a null value into 0, so a null duration cannot be told apart
            // from zero.
            get { return Convert.ToInt32(this["duration"]); }
            set { this["duration"] = value; }
        }

        public string HostRuntimeState
        {
            get { return Convert.ToString(this["host_runtime_state"]); }
            set { this["host_runtime_state"] = value; }
        }

        public int NumOfHosts
        {
            get { return Convert.ToInt32(this["num_of_hosts"]); }
            set { this["num_of_hosts"] = value; }
        }

        public string Operation
        {
            get { return Convert.ToString(this["operation"]); }
            set { this["operation"] = value; }
        }

        public int RunId
        {
            get { return Convert.ToInt32(this["run_id"]); }
            set { this["run_id"] = value; }
        }

        public string UserName
        {
            get { return Convert.ToString(this["user_name"]); }
            set { this["user_name"] = value; }
        }
    }
}
