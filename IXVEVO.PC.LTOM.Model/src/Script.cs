/*
 * Holds a script's description: ID, name, protocol and type strings, and paths for the script
 * file, run logic and runtime settings, plus a noise URL. A second set of fields records
 * version-control state, namely version number, status, user, comments and check-in time. Script
 * implements IVersionedProperties, so the VcHelper extension methods read these fields to decide
 * whether the script is versioned or checked out.
 */
using IXVEVO.PC.LTOM.Model.Enums;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlRoot("script")]
    [DataContract()]
    public class Script : IBasicProperties, IVersionedProperties
    {
        [DataMember()]
        int _id;
        [DataMember()]
        string _protocolType;
        [DataMember()]
        string _name;
        [DataMember()]
        string _runLogicPath;
        [DataMember()]
        string _RTSPath;
        [DataMember()]
        string _scriptPath;
        [DataMember()]
        string _noiseURL;
        [DataMember()]
        string _scriptType;
        // version control fields
        [XmlIgnore()]
        [DataMember()]
        int? _vcVersionNumber;
        /// <summary>
        /// The version-control fields are DataMember but XmlIgnore, so DataContract and binary
        /// serialization keep them while XmlSerializer leaves them out.
        /// </summary>
        [XmlIgnore()]
        [DataMember()]
        string _vcStatus;
        [DataMember()]
        [XmlIgnore()]
        string _vcUserName;
        [DataMember()]
        [XmlIgnore()]
        string _vcComments;

        /// <summary>
        /// This is kept as a string, not a date, and VcHelper compares it as text.
        /// </summary>
        [XmlIgnore()]
        [DataMember()]
        string _vcCheckInTime;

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
        public string ScriptPath
        {
            get { return _scriptPath; }
            set { _scriptPath = value; }
        }
        public string NoiseURL
        {
            get { return _noiseURL; }
            set { _noiseURL = value; }
        }
        public string ProtocolType
        {
            get { return _protocolType; }
            set { _protocolType = value; }
        }
        public string RunLogicPath
        {
            get { return _runLogicPath; }
            set { _runLogicPath = value; }
        }
        public string RTSPath
        {
            get { return _RTSPath; }
            set { _RTSPath = value; }
        }
        public string ScriptType
        {
            get { return _scriptType; }
            set { _scriptType = value; }
        }

        // version control fields

        [XmlIgnore()]
        public int? VcVersionNumber
        {
            // Null or any value of 0 or less makes VcHelper.IsVersioned return false, so
            // IsCheckedOut is false as well.
            get { return _vcVersionNumber; }
            set { _vcVersionNumber = value; }
        }

        [XmlIgnore()]
        public string VcStatus
        {
            // VcHelper.IsCheckedOut compares this text exactly with the name of
            // VcStatus.Checked_Out, so the status is stored as the enum's name and not as its
            // number.
            get { return _vcStatus; }
            set { _vcStatus = value; }
        }
        [XmlIgnore()]
        public string VcUserName
        {
            get { return _vcUserName; }
            set { _vcUserName = value; }
        }

        [XmlIgnore()]
        public string VcComments
        {
            get { return _vcComments; }
            set { _vcComments = value; }
        }

        [XmlIgnore()]
        public string VcCheckInTime
        {
            get { return _vcCheckInTime; }
            set { _vcCheckInTime = value; }
        }
    }
}
