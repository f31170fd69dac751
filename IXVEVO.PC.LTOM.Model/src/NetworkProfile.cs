/*
 * Holds the network settings for a host connection: a proxy server with its address, port,
 * credentials and an on/off switch, two service ports, a listener name and port, and an SSL flag.
 * Each property just reads or writes its field. The class does no checking, so any string or int,
 * including 0 or negative ports, is accepted as given.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlRoot("networkProfile")]
    [DataContract()]
    public class NetworkProfile
    {
        [DataMember()]
        string _name;
        [DataMember()]
        string _proxyServerURL;
        [DataMember()]
        int _proxyServerPort;
        [DataMember()]
        string _proxyServerUsername;
        /// <summary>
        /// This is a DataMember, so the password is written out with the rest of the profile
        /// whenever the object is DataContract-serialized.
        /// </summary>
        [DataMember()]
        string _proxyServerPassword;
        [DataMember()]
        int _mAgentServicePort;
        [DataMember()]
        int _remoteManagementServicePort;
        /// <summary>
        /// These explicit defaults, together with _MIListenerPort and _enableSSL, equal the CLR
        /// defaults, so they hold even when DataContract deserialization skips initializers.
        /// </summary>
        [DataMember()]
        bool _useProxyServer = false;
        [DataMember()]
        string _MIListenerName;
        [DataMember()]
        int _MIListenerPort = 0;
        [DataMember()]
        bool _enableSSL = false;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string ProxyServerURL
        {
            get { return _proxyServerURL; }
            set { _proxyServerURL = value; }
        }
        public int ProxyServerPort
        {
            get { return _proxyServerPort; }
            set { _proxyServerPort = value; }
        }
        public string ProxyServerUsername
        {
            get { return _proxyServerUsername; }
            set { _proxyServerUsername = value; }
        }
        public string ProxyServerPassword
        {
            get { return _proxyServerPassword; }
            set { _proxyServerPassword = value; }
        }
        public int MAgentServicePort
        {
            get { return _mAgentServicePort; }
            set { _mAgentServicePort = value; }
        }
        public int RemoteManagementServicePort
        {
            get { return _remoteManagementServicePort; }
            set { _remoteManagementServicePort = value; }
        }

        /// <summary>
        /// This flag does not touch the proxy fields: turning it off leaves URL, port and
        /// credentials in place.
        /// </summary>
        public bool UseProxyServer
        {
            get { return _useProxyServer; }
            set { _useProxyServer = value; }
        }

        public string MIListenerName
        {
            get { return _MIListenerName; }
            set { _MIListenerName = value; }
        }

        public int MIListenerPort
        {
            get { return _MIListenerPort; }
            set { _MIListenerPort = value; }
        }

        public bool EnableSSL
        {
            get { return _enableSSL; }
            set { _enableSSL = value; }
        }
          
    }
}
