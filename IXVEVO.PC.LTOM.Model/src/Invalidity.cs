/*
 * Holds one validation problem of a load test: its source, level, type, a reason text and a
 * message id, as kept in LoadTest's LoadTestInvalidity list.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IXVEVO.PC.LTOM.Model.Enums;

namespace IXVEVO.PC.LTOM.Model
{
    [Serializable]
    [XmlRoot("Invalidity")]
    [DataContract]
    public class Invalidity : IBasicProperties
    {
        [DataMember]
        internal InvaliditySource _source;
        [DataMember]
        internal string _reason;
        [DataMember]
        internal InvalidityLevel _level;
        [DataMember]
        internal InvalidityType _type;

        /// <summary>
        /// This field has no DataMember, so DataContract serialization drops the message id.
        /// XmlSerializer still writes it through the public ValidiayMessageId property.
        /// </summary>
        internal int _validityMessageId;

        public string Reason
        {
            get { return _reason; }
            set { _reason = value; }
        }

        public InvalidityLevel Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public InvaliditySource Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public InvalidityType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int ValidiayMessageId
        {
            get { return _validityMessageId; }
            set { _validityMessageId = value; }
        }

        public int ID
        {
            // ID is fixed at int.MinValue and Name at null. Both setters discard the value, so
            // neither survives assignment or deserialization.
            get { return int.MinValue; }
            set { }
        }

        public string Name
        {
            get { return null; }
            set { }
        }
    }

}
