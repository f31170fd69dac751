/*
 * Describes a topology as a serializable record implementing IBasicProperties. It holds an ID,
 * name, description, SisUrl, TopologySisGroupId and EnableMonitors value, plus an Exists flag.
 * Every field is a DataMember, and each property reads or writes its field directly.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("Topology")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class Topology : IBasicProperties
    {
        #region IBasicProperties Members

        [System.Runtime.Serialization.DataMember()]
        int _id;
        [System.Runtime.Serialization.DataMember()]
        string _name;
        [System.Runtime.Serialization.DataMember()]
        string _description;
        [System.Runtime.Serialization.DataMember()]
        string _sisUrl;
        [System.Runtime.Serialization.DataMember()]
        string _topologySisGroupId;
        /// <summary>
        /// Held as a string rather than a bool, so the values it may take are decided by whatever
        /// code reads it.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        string _enableMonitors;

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

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string SisUrl
        {
            get { return _sisUrl; }
            set { _sisUrl = value; }
        }

        public string TopologySisGroupId
        {
            get { return _topologySisGroupId; }
            set { _topologySisGroupId = value; }
        }

        public string EnableMonitors
        {
            get { return _enableMonitors; }
            set { _enableMonitors = value; }
        }

        #endregion

        #region IRelatedEntity Members
        /// <summary>
        /// New topologies start as existing; callers clear the flag through Exists.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        bool _exists = true;

        public bool Exists
        {
            get { return _exists; }
            set { _exists = value; }
        }
        #endregion
    }
}
