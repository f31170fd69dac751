/*
 * Holds network virtualization configuration: a configuration XML string, the list of virtual
 * locations, the mode and an analytics flag. ConvertOldWanEmulation fills it from legacy data, and
 * the two query methods read only the mode.
 */
using System;
using IXVEVO.PC.LTOM.Model.Enums;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("NetworkVirtualizationSettings")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class NetworkVirtualizationSettings
    {
        public string ConfigurationXml
        {
            get { return _configurationXml; }
            set { _configurationXml = value; }
        }

        public System.Collections.ObjectModel.Collection<VirtualLocation> VirtualLocations
        {
            get { return _virtualLocations; }
            set { _virtualLocations = value; }
        }

        public NetworkVirtualizationState NetworkVirtualizationState
        {
            get { return _networkVirtualizationState; }
            set { _networkVirtualizationState = value; }
        }

        public bool IsNVAnalyticsEnabled
        {
            get { return _isNVAnalyticsEnabled; }
            set { _isNVAnalyticsEnabled = value; }
        }

        /// <summary>
        /// True for every mode except Disabled, so per-group and any other enabled mode count as
        /// enabled.
        /// </summary>
        public bool IsNetworkVirtualizationEnabled()
        {
            return (NetworkVirtualizationState != NetworkVirtualizationState.Disabled);
        }

        /// <summary>
        /// True only for PerGroup, the mode ConvertOldWanEmulation picks when a legacy entry was
        /// enabled.
        /// </summary>
        public bool IsNetworkVirtualizationGroupMode()
        {
            return (NetworkVirtualizationState == NetworkVirtualizationState.PerGroup);
        }

        /// <summary>
        /// Null until set; ConvertOldWanEmulation sets it to an empty string.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        string _configurationXml = null;

        /// <summary>
        /// New instances start with an empty collection that callers add to; the setter replaces it
        /// as a whole.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        [XmlArray("VirtualLocations"), XmlArrayItem("VirtualLocation", typeof(VirtualLocation))]
        System.Collections.ObjectModel.Collection<VirtualLocation> _virtualLocations = new System.Collections.ObjectModel.Collection<VirtualLocation>();

        [System.Runtime.Serialization.DataMember()]
        NetworkVirtualizationState _networkVirtualizationState;

        [System.Runtime.Serialization.DataMember()]
        bool _isNVAnalyticsEnabled;
    }
}
