/*
 * Holds diagnostics settings: an ID and name, an enabled flag, a distribution percentage, three
 * more on/off switches and a collection of distribution entries. Each property only reads and
 * writes its backing field, so the class holds no logic. The DataMember attributes sit on the
 * private fields, so DataContract serialization writes those fields directly, while the
 * Serializable and XmlRoot attributes let the same object go through binary and XML serialization.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlRoot("Diagnostics")]
    [DataContract()]
    public class Diagnostics : IBasicProperties
    {
        [DataMember()]
        int _id;
        [DataMember()]
        string _name;
        [DataMember()]
        bool _isEnabled;
        /// <summary>
        /// Objects built with new start at -1. DataContract deserialization does not run field
        /// initializers, so a payload without this member leaves the field at 0, not -1.
        /// </summary>
        [DataMember()]
        int _distributionPercentage = -1;
        [DataMember()]
        bool _isMonitorServerRequestEnabled;
        [DataMember()]
        bool _isJ2EELanOverFW;
        [DataMember()]
        bool _isUsingHttps;
        [XmlArray("data")]
        [DataMember()]
        [XmlArrayItem("row", typeof(Group))]
        Collection<DiagnosticsDistribution> _distribution;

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
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }
        public bool IsMonitorServerRequestEnabled
        {
            get { return _isMonitorServerRequestEnabled; }
            set { _isMonitorServerRequestEnabled = value; }
        }
        public bool IsJ2EELanOverFW
        {
            get { return _isJ2EELanOverFW; }
            set { _isJ2EELanOverFW = value; }
        }
        public int DistributionPercentage
        {
            get
            {
                return _distributionPercentage;
            }
            set
            {
                _distributionPercentage = value;
            }
        }
        public bool IsUsingHttps
        {
            get { return _isUsingHttps; }
            set { _isUsingHttps = value; }
        }

        public Collection<DiagnosticsDistribution> Distribution
        {
            get { return _distribution; }
            set { _distribution = value; }
        }
    }
}
