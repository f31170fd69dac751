/*
 * Describes a diagnostics server connection as a serializable record: the ID and Name members it
 * provides for IBasicProperties, plus a port, login details and an HTTPS flag. Each value is
 * backed by a DataMember field and copied in and out with no checks.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("DiagnosticServer")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class DiagnosticServer : IBasicProperties
    {
        [System.Runtime.Serialization.DataMember()]
        int _id;
        [System.Runtime.Serialization.DataMember()]
        string _name;
        [System.Runtime.Serialization.DataMember()]
        int _port;
        [System.Runtime.Serialization.DataMember()]
        string _username;
        [System.Runtime.Serialization.DataMember()]
        string _password;
        /// <summary>
        /// Set on its own through IsUseHttps; nothing here derives it from Port or changes Port to
        /// match it.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        bool _isUseHttps;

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

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool IsUseHttps
        {
            get { return _isUseHttps; }
            set { _isUseHttps = value; }
        }
    }
}
