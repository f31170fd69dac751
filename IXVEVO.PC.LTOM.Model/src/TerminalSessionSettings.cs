/*
 * Describes terminal session settings as a serializable record under the terminalSessionSettings
 * root: identity, description, a session count, a UseExisting flag and a VuserLimitPerSession
 * value. The properties copy values in and out with no checks, so ranges such as a non-negative
 * count are left to callers.
 */
using System;
using IXVEVO.PC.LTOM.Model;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("terminalSessionSettings")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class TerminalSessionSettings
    {
        [System.Runtime.Serialization.DataMember()]
        int _id;
        [System.Runtime.Serialization.DataMember()]
        string _description;
        [System.Runtime.Serialization.DataMember()]
        string _name;
        /// <summary>
        /// The session count and the per-session limit are independent integers; nothing here
        /// multiplies or compares them.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        int _sessionCount;
        [System.Runtime.Serialization.DataMember()]
        bool _useExisting;
        [System.Runtime.Serialization.DataMember()]
        int _vuserLimitPerSession;

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int SessionCount
        {
            get { return _sessionCount; }
            set { _sessionCount = value; }
        }

        public bool UseExisting
        {
            get { return _useExisting; }
            set { _useExisting = value; }
        }

        
        public int VuserLimitPerSession
        {
            get { return _vuserLimitPerSession; }
            set { _vuserLimitPerSession = value; }
        }
    }
}
