/*
 * A host of the virtual kind: GetHostType reports Virtual, which is how Group.GetVirtualHosts
 * picks it out of a mixed host list. It adds a link to an actual host, given by ID and by name, a
 * description, and its own WAN emulation and terminal session settings.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using IXVEVO.PC.LTOM.Model.Enums;
namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlRoot("virtualHost")]
    [DataContract()]
    public class VirtualHost : HostBase
    {
        [DataMember()]
        int _actualHostID;
        [DataMember()]
        string _actualHostName;
        /// <summary>
        /// ActualHostID and ActualHostName are stored separately, and nothing here keeps them
        /// matching each other.
        /// </summary>
        [DataMember()]
        string _description;
        /// <summary>
        /// These fields are separate from the inherited WANEmulation and TerminalSession, and
        /// setting one pair does not change the other.
        /// </summary>
        [DataMember()]
        WANEmulationSettings _wanEmulationSettings;
        [DataMember()]
        TerminalSessionSettings _terminalSessionSettings;

        public WANEmulationSettings WANEmulationSettingsData
        {
            get { return _wanEmulationSettings; }
            set { _wanEmulationSettings = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string ActualHostName
        {
            get { return _actualHostName; }
            set { _actualHostName = value; }
        }
        public int ActualHostID
        {
            get { return _actualHostID; }
            set { _actualHostID = value; }
        }

        public TerminalSessionSettings TerminalSessionSettings
        {
            get { return _terminalSessionSettings; }
            set { _terminalSessionSettings = value; }
        }

        public override HostType GetHostType()
        {
            return HostType.Virtual;
        }
    }    
}
