using System.Runtime.Serialization;

namespace IXVEVO.PC.LT.Model
{
    /// <summary>
    /// Class represents general settings for run (which exist in LTOM but do not get into the runtime (min configuration)/
    /// </summary>
    [DataContract]
    public class GeneralSettings
    {
        /// <summary>
        /// Marked [DataContract], so only the [DataMember] properties below cross the wire; the
        /// parameterless constructor lets the serializer create the instance.
        /// </summary>
        public GeneralSettings(bool supportRouting, string monitorsMIListener, bool vuserSchedulingInTimeSlot, int licUpdateRate, int companyID)
        {
            SupportRouting = supportRouting;
            MonitorsMIListener = monitorsMIListener;
            IsVuserSchedulingInTimeSlotEnabled = vuserSchedulingInTimeSlot;
            LicUpdateRate = licUpdateRate;
            CompanyID = companyID;
        }

        public GeneralSettings()
        {
        }

        [DataMember]
        public bool SupportRouting { get; set; }

        [DataMember]
        public string MonitorsMIListener { get; set; }

        [DataMember]
        public bool IsVuserSchedulingInTimeSlotEnabled { get; set; }

        [DataMember]
        public int LicUpdateRate { get; set; }

        [DataMember]
        public int CompanyID { get; set; }
    }
}
