using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>
    /// Holds the pc server's settings, to be used when creating the Quick Report
    /// 
    /// Note that this class should not be serialized and saved with the LT, thereby we use the
    /// XmlIgnore attribute.
    /// </summary>
    [Serializable]
    [XmlRoot("PcSettings")]
    [DataContract]
    public class PcSettings
    {
        /// <summary>
        /// This data is sent over the data contract. LoadTest marks its PcSettings field XmlIgnore,
        /// so it stays out of the saved test XML.
        /// </summary>
        [DataMember]
        private string _pcUsername;

        [DataMember]
        private string _pcPassword;

        public string PcUsername
        {
            get
            {
                return _pcUsername;
            }
            set
            {
                _pcUsername = value;
            }
        }

        public string PcPassword
        {
            get
            {
                return _pcPassword;
            }
            set
            {
                _pcPassword = value;
            }
        }
    }
}

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>
    /// Analysis diagnostics type
    /// </summary>
    public enum DiagnosticsTypes 
    {
        WebPage = 1,
        J2EEDotNet = 2,
        Siebel = 3,
        SiebelDb = 4,
        Oracle11I = 5,
        Sap = 6
    }

    /// <summary>
    /// Distribution list
    /// </summary>
    public enum DistributionModeList
    {
        AutOneHostToEachGroup,
        AutAllHostsToEachGroup,
        AutHostsEquelly,
        HostsManually
    }
}
