/*
 * Holds the settings for automatically trending runs into a report as a plain serializable record.
 * Each field is a DataMember for DataContract use, and the public properties are what
 * XmlSerializer writes under the AutomaticTrendingSettings root. Both times are stored as tick
 * counts and exposed two ways: as a TimeSpan and as a raw long.
 */
using System;
using System.Xml.Serialization;

namespace IXVEVO.PC.LTOM.Model
{
    [XmlRoot("AutomaticTrendingSettings"), System.Runtime.Serialization.DataContract()]
    [Serializable()]
    public class AutomaticTrendingSettings
    {
        [System.Runtime.Serialization.DataMember()]
        bool _enabled;   
        [System.Runtime.Serialization.DataMember()]
        int _reportId;
        [System.Runtime.Serialization.DataMember()]
        TrendRangeEnum _trendRangeOption;
        [System.Runtime.Serialization.DataMember()]
        long _startTime;
        [System.Runtime.Serialization.DataMember()]
        long _endTime;
        [System.Runtime.Serialization.DataMember()]
        int _maxRunsInReport;
        [System.Runtime.Serialization.DataMember()]
        ActionOnMaxRunsReachedEnum _actionOnMaxRunsReachedOption;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int ReportId
        {
            get { return _reportId; }
            set { _reportId = value; }
        }

        public TrendRangeEnum TrendRangeOption
        {
            get { return _trendRangeOption; }
            set { _trendRangeOption = value; }
        }
        /// <summary>
        /// This is the code-facing view of _startTime and is left out of XML, where StartTimeTicks
        /// stands in for it; for example, 1.5 hours is written as 54000000000 ticks.
        /// </summary>
        [XmlIgnore]
        public TimeSpan StartTime
        {
            get { return TimeSpan.FromTicks(_startTime); }
            set { _startTime = value.Ticks; }
        }

        /// <summary>
        /// Raw view of the same field, written under the StartTime element name, so this property
        /// and StartTime always agree.
        /// </summary>
        [XmlElement("StartTime")]
        public long StartTimeTicks
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        /// <summary>
        /// Same pairing as StartTime: EndTime converts to and from ticks, and EndTimeTicks carries
        /// the raw value in XML.
        /// </summary>
        [XmlIgnore]
        public TimeSpan EndTime
        {
            get { return TimeSpan.FromTicks(_endTime); }
            set { _endTime = value.Ticks; }
        }

        [XmlElement("EndTime")]
        public long EndTimeTicks
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        
        public int MaxRunsInReport
        {
            get { return _maxRunsInReport; }
            set { _maxRunsInReport = value; }
        }

        public ActionOnMaxRunsReachedEnum ActionOnMaxRunsReachedOption
        {
            get { return _actionOnMaxRunsReachedOption; }
            set { _actionOnMaxRunsReachedOption = value; }
        }
    }
}
