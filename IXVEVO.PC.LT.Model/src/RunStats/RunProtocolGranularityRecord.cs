/*
 * Holds one protocol's load statistics for a run and can be serialized by data contract, binary or
 * XML formatting. It derives the average running Vuser count from two stored totals.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using IXVEVO.PC.Common.Serialization;

namespace IXVEVO.PC.LT.Model.RunStats
{
    [DataContract]
    [Serializable()]
    [XmlRoot("Protocol")]
    public class RunProtocolGranularityRecord
    {

        #region Public Properties

        [DataMember]
        public virtual string ProtocolType
        {
            get;
            set;
        }

        [DataMember]
        public virtual int RunningVusersMax
        {
            get; set;
        }

        [DataMember]
        public long RunningVusersAggregated
        {
            get;
            set;
        }

        [DataMember]
        public long HitCount
        {
            get;
            set;
        }

        [DataMember]
        public int ScriptsCount
        {
            get;
            set;
        }
        #endregion

        #region Public Readonly Properties
        public virtual double RunningVusersAvg
        {
            get
            {
                // Divides in double arithmetic, so 300 aggregated over 4 hits gives 75.0. A zero
                // HitCount yields infinity or NaN instead of throwing. This value is not a data
                // member.
                return (double)this.RunningVusersAggregated / (double)this.HitCount;
            }
        }              
        #endregion
    }
}
