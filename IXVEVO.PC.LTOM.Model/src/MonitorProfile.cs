/*
 * Groups monitors into a named, versioned profile with an ID, name and description, a collection
 * of Monitor records, an Exists flag, an order number and version-control details. All fields are
 * DataMembers. The version-control fields and properties are marked XmlIgnore, so they travel with
 * DataContract serialization but are left out of XML.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("MonitorProfile")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class MonitorProfile : IVersionedProperties
    {
        [System.Runtime.Serialization.DataMember()]
        int _id;
        [System.Runtime.Serialization.DataMember()]
        string _name;
        [System.Runtime.Serialization.DataMember()]
        string _profileDescription;
        /// <summary>
        /// These version-control values are set by callers; this class never computes or updates
        /// them.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        [System.Runtime.Serialization.DataMember()]
        int? _vcVersionNumber;
        [System.Xml.Serialization.XmlIgnore()]
        [System.Runtime.Serialization.DataMember()]
        string _vcStatus;
        [System.Xml.Serialization.XmlIgnore()]
        [System.Runtime.Serialization.DataMember()]
        string _vcUserName;
        [System.Xml.Serialization.XmlIgnore()]
        [System.Runtime.Serialization.DataMember()]
        string _vcComments;
        [System.Xml.Serialization.XmlIgnore()]
        [System.Runtime.Serialization.DataMember()]
        int _verStamp;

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
        #endregion

        public string ProfileDescription
        {
            get { return _profileDescription; }
            set { _profileDescription = value; }
        }

        /// <summary>
        /// Starts as an empty collection for new instances. The Monitors setter replaces the whole
        /// collection rather than copying items into it.
        /// </summary>
        [XmlArray("Monitors"), XmlArrayItem("Monitors", typeof(Monitor))]
        [System.Runtime.Serialization.DataMember()]
        Collection<Monitor> _monitors = new Collection<Monitor>();

        public Collection<Monitor> Monitors
        {
            get { return _monitors; }
            set { _monitors = value; }
        }

        #region IRelatedEntity Members
        /// <summary>
        /// New profiles start as existing; callers clear the flag through Exists.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        bool _exists = true;

        public bool Exists
        {
            get { return _exists; }
            set { _exists = value; }
        }
        #endregion


        #region IVersionedProperties Members

        /// <summary>
        /// Nullable, so a profile can carry no version number rather than zero.
        /// </summary>
        [XmlIgnore()]
        public int? VcVersionNumber
        {
            get
            {
                return _vcVersionNumber;
            }
            set
            {
                _vcVersionNumber = value;
            }
        }

        [XmlIgnore()]
        public string VcStatus
        {
            get
            {
                return _vcStatus;
            }
            set
            {
                _vcStatus = value;
            }
        }

        [XmlIgnore()]
        public string VcUserName
        {
            get
            {
                return _vcUserName;
            }
            set
            {
                _vcUserName = value;
            }
        }

        [XmlIgnore()]
        public string VcComments
        {
            get
            {
                return _vcComments;
            }
            set
            {
                _vcComments = value;
            }
        }

        /// <summary>
        /// Integer stamp kept beside the version number; nothing here changes it when other fields
        /// change.
        /// </summary>
        [XmlIgnore()]
        public int VerStamp
        {
            get
            {
                return _verStamp;
            }
            set
            {
                _verStamp = value;
            }
        }

        #endregion
    
        /// <summary>
        /// Starts at -1 until a caller assigns an order number, the same default as in
        /// MonitorOverFirewall.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        int _uniqueOrderId = -1;
        public int UniqueOrderID
        {
            get { return _uniqueOrderId; }
            set { _uniqueOrderId = value; }
        }
    }
}
