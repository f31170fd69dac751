/*
 * Describes a monitor reached over a firewall as a serializable record. It combines identity and
 * platform, a fixed SSL flag and an Exists flag with MIL machine details, a local machine key, a
 * description, a network profile and an order number. Each stored property reads and writes its
 * DataMember field directly.
 */
using System;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("MonitorOverFirewall")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class MonitorOverFirewall : IRelatedEntity, IBasicProperties
    {
        [System.Runtime.Serialization.DataMember()]
        int _id;
        [System.Runtime.Serialization.DataMember()]
        string _name;
        [System.Runtime.Serialization.DataMember()]
        HostPlatform _platform;
        [System.Runtime.Serialization.DataMember()]
        string _milMachineNameIp;
        [System.Runtime.Serialization.DataMember()]
        string _milName;
        /// <summary>
        /// Stored flag only; it is not derived from MilName or MilMachineNameIp.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        bool _milExists;
        [System.Runtime.Serialization.DataMember()]
        string _localMachineKey;
        [System.Runtime.Serialization.DataMember()]
        string _description;
        /// <summary>
        /// The profile object is held by reference, and nothing here copies it.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        NetworkProfile _networkProfile;

        #region IBasicProperties Members
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public HostPlatform Platform
        {
            get { return _platform; }
            set { _platform = value; }
        }
        /// <summary>
        /// Read-only and fixed at false, so it has no backing field and is not part of the
        /// serialized data.
        /// </summary>
        public bool SSLEnabled
        {
            get { return false; }
        }
        #endregion

        #region IRelatedEntity Members
        /// <summary>
        /// New instances start as existing; callers clear the flag through Exists.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        bool _exists = true;

        public bool Exists
        {
            get { return _exists; }
            set { _exists = value; }
        }
        #endregion

        public string MilMachineNameIp
        {
            get { return _milMachineNameIp; }
            set { _milMachineNameIp = value; }
        }

        public bool MilExists
        {
            get { return _milExists; }
            set { _milExists = value; }
        }

        public string LocalMachineKey
        {
            get { return _localMachineKey; }
            set { _localMachineKey = value; }
        }

        public string MilName
        {
            get { return _milName; }
            set { _milName = value; }
        }

        /// <summary>
        /// Starts at -1 until a caller assigns an order number.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        int _uniqueOrderId = -1;
        public int UniqueOrderID
        {
            get { return _uniqueOrderId; }
            set { _uniqueOrderId = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public NetworkProfile NetworkProfile
        {
            get { return _networkProfile; }
            set { _networkProfile = value; }
        }
    }
}
