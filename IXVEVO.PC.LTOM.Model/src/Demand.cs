using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using IXVEVO.PC.LTOM.Model.Enums;


namespace IXVEVO.PC.LTOM.Model
{
    /// <summary>
    /// Demand describes what a group needs from a host: purposes, allocation type and property
    /// filter. Hash codes, like Equals, use Purposes and Filter.
    /// </summary>
    [Serializable]
    [XmlRoot("Demand")]
    [DataContract()]
    public class Demand : IBasicProperties
    {
        [DataMember()]
        int _id;
        [DataMember()]
        string _name;
        [DataMember()]
        string _context;
        [DataMember()]
        HostPurposes _purposes;
        [DataMember()]
        HostAllocationType _allocationType;
        [DataMember()]
        string _filter;
        /// <summary>
        /// Purpose is write-only in effect: reading it always gives null, and setting a non-null
        /// value replaces Purposes with a new set holding just that one purpose. Setting null
        /// leaves Purposes unchanged.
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
        HostProperties _properties = new HostProperties();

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
        public string Context
        {
            get { return _context; }
            set { _context = value; }
        }
        public HostPurposes Purposes
        {
            get { return _purposes; }
            set { _purposes = value; }
        }
        public HostAllocationType AllocationType
        {
            get { return _allocationType; }
            set { _allocationType = value; }
        }
        /// <summary>
        /// The getter is built from HostProperties, so a value assigned here is stored in _filter
        /// and read back only where HostProperties is absent: HostProperties does not travel by
        /// DataContract, so the filter goes in _filter and is read from there after loading.
        /// </summary>
        public string Filter
        {
            get
            {
                return _properties != null ? _properties.ToString() : _filter;
            }
            set { _filter = value; }
        }

        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            if (_properties != null)
                _filter = _properties.ToString();
        }
        public HostProperties HostProperties
        {
            get { return _properties; }
            set { _properties = value; }
        }
        public override int GetHashCode()
        {
            return (Convert.ToString(Purposes) + Filter).GetHashCode();
        }
        /// <summary>
        /// Returns true only when the other object is a Demand with the same Purposes, compared as
        /// text, and Filter; any non-Demand, including null, compares unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            Demand d = obj as Demand;
            if (d == null)
            {
                return false;
            }
            if (Convert.ToString(Purposes) != Convert.ToString(d.Purposes) ||
                Filter != d.Filter)
            {
                return false;
            }
            return true;
        }
    }
}
