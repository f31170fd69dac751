/*
 * Describes a group: the script it runs, how many virtual users it has and how many are active,
 * run settings kept as strings, the hosts it is assigned to, and its invalidity records. Most
 * members just store a value. The logic is in the host handling: Hosts holds a mix of virtual and
 * actual hosts, and GetVirtualHosts and GetActualHosts split that list by asking each host for its
 * GetHostType. Clone gives a copy with its own host list, in which each host is itself cloned.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlRoot("group")]
    [DataContract()]
    public class Group : IBasicProperties, ICloneable
    {        
        [DataMember()]
        int _id;
        [DataMember()]
        string _name;
        [DataMember()]
        Script _script;
        [DataMember()]
        int _scriptUniqueID;
        [DataMember()]
        string _scriptName;
        [DataMember()]
        int _vusersNumber;
        /// <summary>
        /// The collection is declared as HostBase but holds VirtualHost and ActualHost objects;
        /// HostBase lists both types as known and included types, so serializers keep each
        /// element's concrete type.
        /// </summary>
        [DataMember()]
        [XmlArray("HostBase")]
        [XmlArrayItem("HostBase", typeof(HostBase))]
        Collection<HostBase> _hosts = new Collection<HostBase>();
        [DataMember()]
        string _runTimeSettings;
        [DataMember()]
        string _runLogic;
        [DataMember()]
        string _rtsAed;
        [DataMember()]
        string _actionsRunLogic;
        [DataMember()]
        double _vuserPercentage;
        [DataMember()]
        string _commandLine;
        [DataMember()]
        int _vusersCount;
        [DataMember()]
        int _vuserAtActiveStateCount;
        [DataMember()]
        string _tag;
        /// <summary>
        /// Objects built with new start true. DataContract deserialization skips initializers, so a
        /// payload without this member leaves it false.
        /// </summary>
        [DataMember()]
        bool _isScriptExists = true;
        [DataMember()]
        string _virtualLocationName;                
        [DataMember()]
        [XmlArray("GroupInvalidity")]
        [XmlArrayItem("GroupInvalidity", typeof(Invalidity))]
        Collection<Invalidity> _groupInvalidity = new Collection<Invalidity>();
        [DataMember()]
        bool _useVudsForAddGroup;
        [DataMember()]
        bool _isNVAnalyticsEnabled;
        [DataMember()]
        string _NVAnalyticsGroupID;
        /// <summary>
        /// Starts true for objects built with new. The DataContract initializer caveat on
        /// _isScriptExists applies here too.
        /// </summary>
        [DataMember()]
        bool _hasRts = true;

        public const int TYPE_GUI = 3;
        public const int TYPE_QTP = 5;

        public bool HasRTS 
        { 
            get { return _hasRts; }
            set { _hasRts = value; }
        }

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

        public int ScriptUniqueID
        {
            get { return _scriptUniqueID; }
            set { _scriptUniqueID = value; }
        }

        public Script Script
        {
            get { return _script; }
            set { _script = value; }
        }

        public bool IsScriptExists
        {
            get { return _isScriptExists; }
            set { _isScriptExists = value; }
        }

        public string ScriptName
        {
            get { return _scriptName; }
            set { _scriptName = value; }
        }
        public int VUsersNumber
        {
            get { return _vusersNumber; }
            set { _vusersNumber = value; }
        }

        public Collection<HostBase> Hosts
        {
            get { return _hosts; }
            set { _hosts = value; }
        }

        public string VirtualLocationName
        {
            get { return _virtualLocationName; }
            set { _virtualLocationName = value; }
        }

        public Collection<Invalidity> GroupInvalidity
        {
            get { return _groupInvalidity; }
            set { _groupInvalidity = value; }
        }

        public string CommandLine
        {
            get { return _commandLine; }
            set { _commandLine = value; }
        }

        public string RunTimeSettings
        {
            get { return _runTimeSettings; }
            set { _runTimeSettings = value; }
        }

        public string RunLogic
        {
            get { return _runLogic; }
            set { _runLogic = value; }
        }

        public string Aed
        {
            get { return _rtsAed; }
            set { _rtsAed = value; }
        }

        public string ActionsRunLogic
        {
            get { return _actionsRunLogic; }
            set { _actionsRunLogic = value; }
        }

        public double VUserPercentage
        {
            get { return _vuserPercentage; }
            set { _vuserPercentage = value; }
        }
        public int VUsersCount
        {
            get { return _vusersCount; }
            set { _vusersCount = value; }
        }

        public bool UseVudsForAddGroup
        {
            get { return _useVudsForAddGroup; }
            set { _useVudsForAddGroup = value; }
        }

        public bool IsNVAnalyticsEnabled
        {
            get { return _isNVAnalyticsEnabled; }
            set { _isNVAnalyticsEnabled = value; }
        }

        public string NVAnalyticsGroupID
        {
            get { return _NVAnalyticsGroupID; }
            set { _NVAnalyticsGroupID = value; }
        }
        
        public int VuserAtActiveStateCount
        {
            get
            {
                return _vuserAtActiveStateCount;
            }
            set
            {
                _vuserAtActiveStateCount = value;
            }
        }

        /// <summary>
        /// Derived, never stored. A count of 3 gives true, while 0 or any negative count gives
        /// false.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return VuserAtActiveStateCount > 0;
            }
        }

        public string Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Walks _hosts in order and keeps those whose GetHostType is Virtual, each cast with as.
        /// The result is a new collection on every call, so adding to it or removing from it does
        /// not change Hosts.
        /// </summary>
        public Collection<VirtualHost> GetVirtualHosts()
        {
            Collection<VirtualHost> virtualHosts = new Collection<VirtualHost>();
            for (int i = 0; i < _hosts.Count; i++)
            {
                if (_hosts[i].GetHostType() == HostType.Virtual)
                {
                    virtualHosts.Add(_hosts[i] as VirtualHost);
                }
            }
            return virtualHosts;
        }
        /// <summary>
        /// Same scan as GetVirtualHosts, but keeps hosts that report HostType.Actual, in their
        /// original order.
        /// </summary>
        public Collection<ActualHost> GetActualHosts()
        {
            Collection<ActualHost> actualHosts = new Collection<ActualHost>();
            for (int i = 0; i < _hosts.Count; i++)
            {
                if (_hosts[i].GetHostType() == HostType.Actual)
                {
                    actualHosts.Add(_hosts[i] as ActualHost);
                }
            }
            return actualHosts;
        }

        public object Clone()
        {
            // MemberwiseClone copies every field by reference. Script, GroupInvalidity and the
            // other reference fields stay shared with the original.
            Group cloneGroup = (Group)this.MemberwiseClone();
            // This must come before the loop. Until it runs, the clone's Hosts is the same
            // collection object as the original's, and the Add calls below would append to the
            // original group.
            cloneGroup.Hosts = new Collection<HostBase>();
            HostBase cloneHost;
            foreach (HostBase host in _hosts)
            {
                // HostBase.Clone is itself a MemberwiseClone, so each copied host still shares its
                // Demand, Purposes, NetworkProfile and other settings objects with the original
                // host.
                cloneHost = (HostBase)host.Clone();
                cloneGroup.Hosts.Add(cloneHost);
            }
            return cloneGroup;
        }
    }
}
