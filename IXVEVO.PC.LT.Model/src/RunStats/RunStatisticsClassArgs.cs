/*
 * Carries a snapshot of run statistics: a map from RunStatistics to a boxed value, plus a per-host
 * Vuser statistics string, marked for XML, binary and data-contract serialization. UpdateStat
 * fills the map, and Copy makes an instance whose map changes independently.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace IXVEVO.PC.LT.Model.RunStats
{
    [Serializable]
    [XmlRoot("RunStatArgs")]
    [DataContract]
    public class RunStatisticsClassArgs
    {
        [DataMember]
        public Dictionary<RunStatistics, object> RunStatistics
        {
            get;
            set;
        }
        
        [DataMember]
        public string VusersPerHostStatistics
        {
            get;
            set;
        }

        /// <summary>
        /// Starts with an empty map so UpdateStat and Copy do not meet a null dictionary unless a
        /// caller assigns one.
        /// </summary>
        public RunStatisticsClassArgs()
        {
            RunStatistics = new Dictionary<RunStatistics, object>();
        }

        public void UpdateStat(RunStatistics stat, object value)
        {
            if (RunStatistics.ContainsKey(stat))
            {
                RunStatistics[stat] = value;
            }
            else
            {
                RunStatistics.Add(stat, value);
            }
        }
        public RunStatisticsClassArgs Copy()
        {
            RunStatisticsClassArgs args = new RunStatisticsClassArgs();
            // Copies the entries into a new dictionary; the value objects themselves are shared,
            // not cloned.
            args.RunStatistics = new Dictionary<Model.RunStats.RunStatistics, object>(this.RunStatistics);
            args.VusersPerHostStatistics = this.VusersPerHostStatistics;
            return args;
        }
        public bool IsEqual(RunStatisticsClassArgs otherArgs)
        {
            return this.RunStatistics == otherArgs.RunStatistics && this.VusersPerHostStatistics == otherArgs.VusersPerHostStatistics;
        }
       
    }
}
