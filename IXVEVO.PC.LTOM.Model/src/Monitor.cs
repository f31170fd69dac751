/*
 * Describes one monitor as a serializable record: the ID and Name members it provides for
 * IBasicProperties, a separate string MonitorID, destination and server names, a platform code, a
 * SiteScope flag, measurements XML and credentials. Clone gives a field-by-field copy, so changes
 * to the copy leave the original untouched.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("Monitor")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class Monitor : IBasicProperties
    {
        [System.Runtime.Serialization.DataMember()]
        string _destination;
        /// <summary>
        /// Stored as its own flag next to the user name and password; nothing here ties it to
        /// whether those are filled.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        bool _hasCredentials;
        [System.Runtime.Serialization.DataMember()]
        int _id;
        [System.Runtime.Serialization.DataMember()]
        bool _isSiteScope;
        [System.Runtime.Serialization.DataMember()]
        string _measurementsXML;
        /// <summary>
        /// String identifier kept apart from the integer _id. The two are set independently, and
        /// Clone copies both.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        string _monitorID;
        [System.Runtime.Serialization.DataMember()]
        string _name;
        [System.Runtime.Serialization.DataMember()]
        string _password;
        /// <summary>
        /// Platform is held as a plain integer, with no mapping to an enum in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        int _platform;
        [System.Runtime.Serialization.DataMember()]
        string _serverName;
        [System.Runtime.Serialization.DataMember()]
        string _userName;

        public string Destination
        {
            get { return _destination; }
            set { _destination = value; }
        }

        public bool HasCredentials
        {
            get { return _hasCredentials; }
            set { _hasCredentials = value; }
        }

        public bool IsSiteScope
        {
            get { return _isSiteScope; }
            set { _isSiteScope = value; }
        }

        public string MeasurementsXML
        {
            get { return _measurementsXML; }
            set { _measurementsXML = value; }
        }

        public string MonitorID
        {
            get { return _monitorID; }
            set { _monitorID = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public int Platform
        {
            get { return _platform; }
            set { _platform = value; }
        }

        public string ServerName
        {
            get { return _serverName; }
            set { _serverName = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        #region IBasicProperties Members

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        #endregion

        /// <summary>
        /// Builds a new Monitor through its setters, copying all eleven fields. Every field is a
        /// string, int or bool, so the copy shares no mutable state with the original. Because the
        /// method is virtual, a derived type can override it; otherwise the result is a plain
        /// Monitor even when it is called on a derived instance.
        /// </summary>
        public virtual Monitor Clone()
        {
            return new Monitor
            {
                ID = this.ID,
                Name = this.Name,
                MonitorID = this.MonitorID,
                Platform = this.Platform,
                Destination = this.Destination,
                ServerName = this.ServerName,
                IsSiteScope = this.IsSiteScope,
                MeasurementsXML = this.MeasurementsXML,
                HasCredentials = this.HasCredentials,
                UserName = this.UserName,
                Password = this.Password
            };
        }
    }
}
