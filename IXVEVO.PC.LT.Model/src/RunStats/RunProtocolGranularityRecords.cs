/*
 * Wraps a list of per-protocol records and looks them up by protocol type. XmlHelper converts the
 * whole object to XML text and back. GetByProtocolType does the search, and both ContainsProtocol
 * and the string indexer go through it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using IXVEVO.PC.Common.Serialization;

namespace IXVEVO.PC.LT.Model.RunStats
{
    [DataContract]
    [KnownType(typeof(RunProtocolGranularityRecord))]
    [Serializable()]
    [XmlRoot("Protocols")]
    public class RunProtocolGranularityRecords
    {

        #region Public Properties

        public Collection<RunProtocolGranularityRecord> Protocols
        {
            get
            {
                return _protocols;
            }
            set
            {
                _protocols = value;
            }
        }
        #endregion

        #region Public Methods
        public bool ContainsProtocol(string protocolType)
        {
            if (this.GetByProtocolType(protocolType) == null)
            {
                return false;
            }

            return true;
        }

        public RunProtocolGranularityRecord GetByProtocolType(string protocolType)
        {
            // Returns the first record whose type equals the argument under ordinal,
            // case-sensitive comparison, or null when none does. A duplicate type after the first
            // is never returned. A null Protocols collection makes this throw.
            return this.Protocols.FirstOrDefault(statisticsItem => statisticsItem.ProtocolType == protocolType);
        }

        public RunProtocolGranularityRecord this[string protocolType]
        {
            get
            {
                return GetByProtocolType(protocolType);
            }
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// The data contract serializes this private field directly, since Protocols carries no
        /// DataMember. Objects built through the constructor start with an empty collection.
        /// </summary>
        [XmlArray("Records"), XmlArrayItem("Record", typeof(RunProtocolGranularityRecord))]
        [DataMember]
        private Collection<RunProtocolGranularityRecord> _protocols = new Collection<RunProtocolGranularityRecord>();

        #endregion

        #region Constructor
        public RunProtocolGranularityRecords()
            : base()
        {

        }

        #endregion

        #region Methods
        public override string ToString()
        {
            // Returns the serialized XML rather than a short description, so FromXml can rebuild
            // an object from this text.
            return XmlHelper.Serialize<RunProtocolGranularityRecords>(this);
        }

        public static RunProtocolGranularityRecords FromXml(string xmlBlob)
        {
            return XmlHelper.DeSerialize<RunProtocolGranularityRecords>(xmlBlob);
        }
        #endregion
    }
}
