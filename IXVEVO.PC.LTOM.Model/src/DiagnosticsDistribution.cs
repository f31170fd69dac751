/*
 * Records how one diagnostics type is spread to a mediator, serialized under the Distribution
 * root. It holds the type ID, an integer Distribution value, the mediator's ID, name and firewall
 * flag, an active flag and per-type configuration XML. Every property reads and writes its
 * DataMember field directly, with no validation and no defaults beyond the type's zero values.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("Distribution")]
    [System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class DiagnosticsDistribution
    {
        [System.Runtime.Serialization.DataMember()]
        int _diagnosticsTypeId;
        [System.Runtime.Serialization.DataMember()]
        int _distribution;
        /// <summary>
        /// MediatorID and MediatorName are stored separately, and no code here keeps them
        /// consistent with each other.
        /// </summary>
        [System.Runtime.Serialization.DataMember()]
        int _mediatorId;
        [System.Runtime.Serialization.DataMember()]
        string _mediatorName;
        [System.Runtime.Serialization.DataMember()]
        bool _isMediatorOverFirewall;
        [System.Runtime.Serialization.DataMember()]
        bool _isActive;
        [System.Runtime.Serialization.DataMember()]
        string _specificXml;  //This property will hold the Specific Diagnostics Configurations XML for Diagnostics Types which will hold Specific Configurations.

        public bool IsMediatorOverFirewall
        {
            get { return _isMediatorOverFirewall; }
            set { _isMediatorOverFirewall = value; }
        }

        public string MediatorName
        {
            get { return _mediatorName; }
            set { _mediatorName = value; }
        }

        public int DiagnosticsTypeID
        {
            get { return _diagnosticsTypeId; }
            set { _diagnosticsTypeId = value; }
        }

        public int Distribution
        {
            get { return _distribution; }
            set { _distribution = value; }
        }

        public int MediatorID
        {
            get { return _mediatorId; }
            set { _mediatorId = value; }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; }
        }

        public string SpecificXML
        {
            get { return _specificXml; }
            set { _specificXml = value; }
        }
    }
}
