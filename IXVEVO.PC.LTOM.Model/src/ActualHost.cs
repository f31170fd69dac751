/*
 * Describes a physical host as a serializable model. It extends HostBase with role flags, login
 * settings, platform, purposes and status fields, and reports itself as HostType.Actual. The
 * private fields carry DataMember, so DataContract serialization writes the fields, while
 * XmlSerializer works through the public get/set properties. The properties pass values straight
 * through with no validation. Only RealPurpose has logic: it maps a single purpose onto the
 * RealPurposes collection.
 */
using System;
using System.Xml.Serialization;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlRoot("actualHost")]
    [DataContract]
    public class ActualHost : HostBase
    {
        #region members

        /// <summary>
        /// The three role flags start true, so a new host counts as controller, LG and DP until a
        /// caller clears them.
        /// </summary>
        [DataMember]
        private bool _isController = true;
        [DataMember]
        private bool _isLG = true;
        [DataMember]
        private bool _isDP = true;
        /// <summary>
        /// Unlike the other string fields, _location has no initializer and stays null until it is
        /// set.
        /// </summary>
        [DataMember]
        private string _location;
        /// <summary>
        /// Until it is assigned, _condition holds the default (zero) value of HostState.
        /// </summary>
        [DataMember]
        private HostState _condition;
        [DataMember]
        private string _unixLoginName = "";
        [DataMember]
        private string _unixLoginPassword = "";
        [DataMember]
        private bool _isSSLEnabled;
        [DataMember]
        private bool _isOverFW;
        [DataMember]
        private string _miListener = "";
        [DataMember]
        private HostPlatform _platform;
        [DataMember]
        private string _logicalName = "";
        [DataMember]
        private string _context = "";
        [DataMember]
        private HostPurposes _realPurposes;
        /// <summary>
        /// Starts at zero, and nothing in this class changes it, so callers own the count.
        /// </summary>
        [DataMember]
        private int _recoveryAttempt;
        [DataMember]
        private bool _isDeleted;
        [DataMember]
        private RoutingTableStatus _routingTableStatus;

        #endregion

        /// <remarks>
        /// This version is for backwards compatability
        /// </remarks>
        [DataMember]
        public HostPurpose? RealPurpose
        {
            // The getter always returns null, so this property never carries data outward. Stored
            // purposes travel through _realPurposes instead.
            get { return null; }
            set
            {
                // A null value is ignored and keeps the current RealPurposes. Any other value
                // replaces the whole collection with a fresh one holding just that purpose,
                // dropping any purposes set before.
                if (value.HasValue)
                {
                    RealPurposes = new HostPurposes();
                    RealPurposes.AddPurposes(value);
                }
            }
        }

        #region properties

        public HostPlatform Platform
        {
            get { return _platform; }
            set { _platform = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public HostState Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }
        public bool IsController
        {
            get { return _isController; }
            set { _isController = value; }
        }
        public bool IsLG
        {
            get { return _isLG; }
            set { _isLG = value; }
        }
        public bool IsDP
        {
            get { return _isDP; }
            set { _isDP = value; }
        }
        public bool SSLEnabled
        {
            get { return _isSSLEnabled; }
            set { _isSSLEnabled = value; }
        }
        public string UnixLoginName
        {
            get { return _unixLoginName; }
            set { _unixLoginName = value; }
        }
        public string UnixLoginPassword
        {
            get { return _unixLoginPassword; }
            set { _unixLoginPassword = value; }
        }
        public bool IsOverFW
        {
            get { return _isOverFW; }
            set { _isOverFW = value; }
        }
        public string MIListener
        {
            get { return _miListener; }
            set { _miListener = value; }
        }
        public string LogicalName
        {
            get { return _logicalName; }
            set { _logicalName = value; }
        }
        public string Context
        {
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// Array of Purposes. Can contain one or more elements.
        /// </summary>
        public HostPurposes RealPurposes
        {
            get { return _realPurposes; }
            set { _realPurposes = value; }
        }

        public int RecoveryAttempt
        {
            get { return _recoveryAttempt; }
            set { _recoveryAttempt = value; }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set { _isDeleted = value; }
        }

        /// <summary>
        /// routing table status
        /// </summary>
        public RoutingTableStatus RoutingTableStatus
        {
            get { return _routingTableStatus; }
            set { _routingTableStatus = value; }
        }
        #endregion

        #region overrides

        /// <summary>
        /// LoadTest.GetActualHosts uses this value to choose the hosts it then casts to ActualHost.
        /// A subclass that returned another HostType would drop out of that list.
        /// </summary>
        public override HostType GetHostType()
        {
            return HostType.Actual;
        }

        #endregion

    }
}
