/*
 * Stores one WAN emulation configuration for a host: a location, a host name, an id, two XML
 * strings and an integer enabled flag. EnabledStr turns that flag into a display word.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>
    /// Represents a class that holds wan emulation configurations
    /// </summary>
    [Serializable]
    [XmlRoot("WANEmulationSettings")]
    [DataContract]
    public class WANEmulationSettings
    {

        /// <summary>
        /// Enabled is an int, not a bool; EnabledStr decides which values count as enabled.
        /// </summary>
        [DataMember]
        private int _enabled;

        [DataMember]
        private string _locationName;

        [DataMember]
        private int _id;

        [DataMember]
        private string _configurationXML;

        [DataMember]
        private string _emulationXML;

        [DataMember] 
        private string _hostName;

        public int Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }


        public string LocationName
        {
            get { return _locationName; }
            set { _locationName = value; }
        }

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string ConfigurationXML
        {
            get { return _configurationXML; }
            set { _configurationXML = value; }
        }

        public string EmulationXML
        {
            get { return _emulationXML; }
            set { _emulationXML = value; }
        }

        public string HostName
        {
            get { return _hostName; }
            set { _hostName = value; }
        }

        public string EnabledStr
        {
            // Convert.ToInt32(true) is 1, so only 1 gives Enabled, while 0, 2 or -1 all give
            // Disabled. EnabledStr has no setter and no field of its own, so it is not serialized.
            get { return (_enabled == Convert.ToInt32(true)) ? "Enabled" : "Disabled"; }
        }

    }
}
