/*
 * Abstract base for the hosts a group can use. It holds the fields common to both kinds, namely
 * ID, name, demand, purposes, network, WAN and terminal settings and a cloud flag, and leaves
 * GetHostType to the subclasses. Equality and hashing go by ID together with the exact runtime
 * type, and Clone makes a shallow copy. The XmlInclude and KnownType attributes name VirtualHost
 * and ActualHost, so a HostBase reference serializes and deserializes as its concrete subtype.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlInclude(typeof(VirtualHost))]
    [XmlInclude(typeof(ActualHost))]
    [XmlRoot("HostBase")]
    [DataContract()]
    [KnownType(typeof(VirtualHost))]
    [KnownType(typeof(ActualHost))]
    public abstract class HostBase : IBasicProperties, ICloneable
    {
       
        [DataMember()]
        protected internal int _id;
        [DataMember()]
        protected internal string _name;
        [DataMember()]
        Demand _demand;
        [DataMember()]
        HostPurposes _purposes;
        [DataMember()]
        WANEmulationSettings _wanEmulation;
        [DataMember()]
        string _virtualLocationName;
        [DataMember()]
        TerminalSessionSettings _terminalSession;
        [DataMember()]
        NetworkProfile _networkProfile;
        [DataMember()]
        bool _isOnCloud = false;

        public abstract HostType GetHostType();
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        
        /// <summary>
        /// This is a write-only bridge to Purposes, and its getter always returns null. Assigning a
        /// non-null value replaces Purposes with a new HostPurposes that holds only that value.
        /// Assigning null leaves Purposes as it was, so a payload that carries a null Purpose does
        /// not clear it.
        /// </summary>
        [DataMember()]
        public HostPurpose? Purpose
        {
            get { return null; }
            set
            {
                if (value != null)
                {
                    Purposes = new HostPurposes();
                    Purposes.AddPurposes(value);
                }
            }
        }
        public HostPurposes Purposes
        {
            get { return _purposes; }
            set { _purposes = value; }
        }
        public Demand Demand
        {
            get { return _demand; }
            set { _demand = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public WANEmulationSettings WANEmulation
        {
            get { return _wanEmulation; }
            set { _wanEmulation = value; }
        }
        public string VirtualLocationName
        {
            get { return _virtualLocationName; }
            set { _virtualLocationName = value; }
        }

        public TerminalSessionSettings TerminalSession
        {
            get { return _terminalSession; }
            set { _terminalSession = value; }
        }
        public NetworkProfile NetworkProfile
        {
            get { return _networkProfile; }
            set { _networkProfile = value; }
        }

        public bool IsOnCloud
        {
            get { return _isOnCloud; }
            set { _isOnCloud = value; }
        }

        /// <summary>
        /// This is a shallow copy: value fields are duplicated, but the clone shares Demand,
        /// Purposes, WANEmulation, TerminalSession and NetworkProfile with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
        
        /// <summary>
        /// Consistent with Equals, because equal hosts must have equal IDs. A virtual host and an
        /// actual host with the same ID get the same hash but still compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            return ID;
        }
        /// <summary>
        /// Two hosts are equal when their runtime types match exactly and their IDs are the same.
        /// For example, two VirtualHost objects that both have ID 0 compare equal even if their
        /// names differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (GetType() != obj.GetType())
            {
                return false;
            }
            return ID == ((HostBase)obj).ID;
        }
        /// <summary>
        /// Returns Name as it is, so this gives null when no name has been set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
        
   }
}
