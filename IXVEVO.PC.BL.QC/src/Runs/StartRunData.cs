/*
 * Holds the options for starting a run as keyed values named like the properties. Numbers and
 * flags are converted on read, so null reads as 0 or false. The two nullable properties check the
 * key first, so an unset value reads as null instead, and the enum properties round-trip through
 * their names.
 */
using System;
using IXVEVO.PC.BL.Reservations;
using IXVEVO.PC.BL.Runs;
using IXVEVO.PC.Rest;

namespace IXVEVO.PC.BL.QC.Runs
{
    /// <summary>
    /// Payload of the test-instance command startrun; the field names are the property names.
    /// </summary>
    public class StartRunData : Resource, IStartRunData
    {
        public int Duration
        {
            get { return Convert.ToInt32(this["Duration"]); }
            set { this["Duration"] = value; }
        }

        public int TestId
        {
            get { return Convert.ToInt32(this["TestId"]); }
            set { this["TestId"] = value; }
        }

        public PostRunActionEnum PostRunAction
        {
            // The setter stores the enum itself, and its ToString gives the name that Enum.Parse
            // reads back ignoring case. The field must hold a value, since ToString on null
            // throws.
            get { return (PostRunActionEnum)Enum.Parse(typeof(PostRunActionEnum), this["PostRunAction"].ToString(), true); }
            set { this["PostRunAction"] = value; }
        }

        public bool IsVUDsMode
        {
            get { return Convert.ToBoolean(this["IsVUDsMode"]); }
            set { this["IsVUDsMode"] = value; }
        }

        public int VUDsAmount
        {
            get { return Convert.ToInt32(this["VUDsAmount"]); }
            set { this["VUDsAmount"] = value; }
        }

        public int ReservationId
        {
            get { return Convert.ToInt32(this["ReservationId"]); }
            set { this["ReservationId"] = value; }
        }

        public int? AUTEnvironmentConfigurationID
        {
            // An absent key and a stored null both give null. Setting null stores a null value, so
            // the key exists but still reads as null. For example, setting 12 reads back as 12.
            get { return !ContainsKey("AUTEnvironmentConfigurationID") || this["AUTEnvironmentConfigurationID"] == null ? (int?)null : Convert.ToInt32(this["AUTEnvironmentConfigurationID"]); }
            set { this["AUTEnvironmentConfigurationID"] = value; }
        }

        public string TopologyName
        {
            get { return Convert.ToString(this["TopologyName"]); }
            set { this["TopologyName"] = value; }
        }

        public string TopologyID
        {
            get { return Convert.ToString(this["TopologyID"]); }
            set { this["TopologyID"] = value; }
        }

        public TopologyActionEnum? TopologyAction
        {
            get { return !ContainsKey("TopologyAction") || this["TopologyAction"] == null ? (TopologyActionEnum?)null : (TopologyActionEnum)Enum.Parse(typeof(TopologyActionEnum), this["TopologyAction"].ToString(), true); }
            set { this["TopologyAction"] = value; }
        }
    }
}
