/*
 * Holds one named, serializable performance measurement whose statistics mostly live in a
 * Measurements store keyed by a measurement name and a MeasurementValueType. Most typed
 * properties, such as Runs, response time, TPS and the distributions, are thin wrappers that read
 * and write that store through GetMeasurementValue and SetMeasurementValue. The two sums of
 * squares, the duration, the name lists, the timestamp and the sample counts sit in ordinary
 * members instead. GetMeasurmentsNames turns a set of result column names into the name and value
 * type pairs those wrappers use. Subclasses supply Name and stringId, and the copy constructor
 * clones one measurement's state into another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Attributes;
using IXVEVO.PC.LTOM.Model;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// KnownType lets DataContractSerializer accept Action, Transaction and GroupedMesurement
    /// instances wherever a BaseMeasurement is declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Action))]
    [KnownType(typeof(Transaction))]
    [KnownType(typeof(GroupedMesurement))]
    public abstract class BaseMeasurement
    {
        [DataMember]
        public abstract String Name { get; set; }

        [DataMember]
        public abstract String stringId { get; set; }

        /// <summary>
        /// The default of 300 is assigned again in the protected constructor; the value is
        /// serialized both through this field and through Duration.
        /// </summary>
        [DataMember]
        private int duration = 300;

        /// <summary>
        /// DataContractSerializer runs neither constructors nor field initializers, so this list
        /// can come back null after deserialization; the ScriptNames getter repairs that.
        /// </summary>
        [DataMember]
        private List<String> _scriptNames = new List<string>();
        [DataMember]
        private List<String> _groupNames = new List<string>();
        /// <summary>
        /// This field backs SumOfSquaresResponseTimeGross, not the Measurements store.
        /// </summary>
        [DataMember]
        private double _sumOfSquaresResponseTime;

        /// <summary>
        /// This field backs SumOfSquaresResponseTime, not the Measurements store.
        /// </summary>
        [DataMember] 
        private double _sumOfSquaresResponseNetTime;

        /// <summary>
        /// Starts with an empty Measurements store and empty name lists, so every wrapper property
        /// can be used right after construction.
        /// </summary>
        protected BaseMeasurement()
        {
            Measurements = new Measurements();
            ScriptNames = new List<string>();
            GroupNames = new List<string>();
            duration = 300;
        }

        /// <summary>
        /// Copies every state member from another measurement, including the private fields. The
        /// name lists become new lists, with null turned into empty, so later edits to one object's
        /// lists never reach the other.
        /// </summary>
        internal BaseMeasurement(BaseMeasurement measurement)
        {
            // The store is taken from the source rather than newly created, unlike in the
            // protected constructor.
            Measurements = measurement.Measurements;
            ScriptNames = measurement.ScriptNames == null ? new List<string>() : new List<string>(measurement.ScriptNames);
            GroupNames = measurement.GroupNames == null ? new List<string>() : new List<string>(measurement.GroupNames);
            // Only the array reference is copied, so both measurements see the same TimeBasedData
            // elements.
            TimeBasedData = measurement.TimeBasedData;
            TimeStamp = measurement.TimeStamp;
            PartOfGroup = measurement.PartOfGroup;
            // Name and stringId are abstract, so these assignments run the subclass overrides
            // while this constructor is still executing.
            Name = measurement.Name;
            stringId = measurement.stringId;
            duration = measurement.duration;
            _sumOfSquaresResponseTime = measurement._sumOfSquaresResponseTime;
            _sumOfSquaresResponseNetTime = measurement._sumOfSquaresResponseNetTime;
            SamplesWithData = measurement.SamplesWithData;
            TotalSamples = measurement.TotalSamples;
        }

        [DataMember]
        public bool PartOfGroup { get; set; }
        /// <summary>
        /// The setter is private, so only the constructors and deserialization replace the store
        /// that all wrappers below read and write.
        /// </summary>
        [DataMember]
        public Measurements Measurements { get; private set; }
        [DataMember]
        public TimeBasedData[] TimeBasedData { get; set; }
        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public int SamplesWithData { get; set; }

        [DataMember]
        public int TotalSamples { get; set; }

        /// <summary>
        /// Never returns null: a null backing list, whether left by deserialization or assigned by
        /// a caller, is replaced with an empty one on first read. The serialized data is carried by
        /// _scriptNames, not by this property.
        /// </summary>
        public List<string> ScriptNames
        {
            get
            {
                if (_scriptNames == null)
                {
                    _scriptNames = new List<string>();
                }
                return _scriptNames;
            }
            set { _scriptNames = value; }
        }

        /// <summary>
        /// Follows the same null-to-empty rule as ScriptNames, backed by _groupNames.
        /// </summary>
        public List<string> GroupNames
        {
            get
            {
                if (_groupNames == null)
                {
                    _groupNames = new List<string>();
                }
                return _groupNames;
            }
            set { _groupNames = value; }
        }

        [DataMember]
        [DataFieldName("ApplicationName")]
        public string ApplicationName { get; set; }

        /// <summary>
        /// This write-only property is the input path for the TimeStamp column. A whole-number
        /// string counts as seconds since the Unix epoch and gives a UTC time; for example, "86400"
        /// yields one day after the epoch. Any other text must match dd-MMM-yyyy-HH-mm-ss under
        /// invariant culture, using English month abbreviations, and yields an unspecified-kind
        /// DateTime. Text that matches neither form throws FormatException, and null throws
        /// ArgumentNullException.
        /// </summary>
        [DataFieldName("TimeStamp")]
        public string TimeStampUnix
        {
            set
            {
                long timeStampUnix;
                if (long.TryParse(value, out timeStampUnix))
                {
                    TimeStamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(timeStampUnix);
                    // Returning here stops the exact-format parse from running on a string that
                    // was already accepted as epoch seconds.
                    return;
                }

                TimeStamp = DateTime.ParseExact(value, "dd-MMM-yyyy-HH-mm-ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// TimePeriod
        /// </summary>
        [DataFieldName("TimePeriod")]
        [DataMember]
        public int Duration { get { return duration; } set { duration = value; } }

        /// <summary>
        /// Maps result column names to the (measurement name, value type) pairs they provide.
        /// Unknown columns yield nothing; gross columns map to "Response Time (including think time)",
        /// page and net columns to "Response Time".
        /// </summary>
        public static IEnumerable<Tuple<string, MeasurementValueType>> GetMeasurmentsNames(string[] columnNames)
        {
            // Pairs are produced lazily, column by column in input order, so a null array throws
            // only once enumeration begins. Matching is case-sensitive and duplicates are kept:
            // AverageResponseTime and NetAverageResponseTime both yield (Response Time, Average).
            // For example, {"ActiveSessions", "MaxResponseTime"} yields (Users, Average), (Users
            // Distribution, Average) and (Response Time, Maximum).
            foreach (var colName in columnNames)
            {
                switch (colName)
                {
                    // A single hits column yields six pairs: the Hits total, the Hits Distribution
                    // total and the four TPS statistics.
                    case "TotalAvailableHits":
                        yield return Tuple.Create("Hits", MeasurementValueType.Total);
                        yield return Tuple.Create("Hits Distribution", MeasurementValueType.Total);
                        yield return Tuple.Create("TPS", MeasurementValueType.Average);
                        yield return Tuple.Create("TPS", MeasurementValueType.Maximum);
                        yield return Tuple.Create("TPS", MeasurementValueType.Minimum);
                        yield return Tuple.Create("TPS", MeasurementValueType.StdDeviation);
                        // Time In System is added only when the same column set also contains
                        // NetAverageResponseTime, which makes this case yield seven pairs.
                        if (columnNames.Contains("NetAverageResponseTime"))
                        {
                            yield return Tuple.Create("Time In System", MeasurementValueType.Average);
                        }
                        break;
                    case "ActiveSessions":
                        yield return Tuple.Create("Users", MeasurementValueType.Average);
                        yield return Tuple.Create("Users Distribution", MeasurementValueType.Average);
                        break;
                    case "AverageResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.Average);
                        break;
                    case "GrossAverageResponseTime":
                        yield return Tuple.Create("Response Time (including think time)", MeasurementValueType.Average);
                        break;
                    case "MaxResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.Maximum);
                        break;
                    case "GrossMaxResponseTime":
                        yield return Tuple.Create("Response Time (including think time)", MeasurementValueType.Maximum);
                        break;
                    case "MinResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.Minimum);
                        break;
                    case "GrossMinResponseTime":
                        yield return Tuple.Create("Response Time (including think time)", MeasurementValueType.Minimum);
                        break;
                    // Sum-of-squares columns map to the StdDeviation entry, even though the
                    // SumOfSquares properties keep their values in fields outside the store.
                    case "SumOfSquaresResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.StdDeviation);
                        break;
                    case "GrossSumOfSquaresResponseTime":
                        yield return Tuple.Create("Response Time (including think time)", MeasurementValueType.StdDeviation);
                        break;
                    case "NetAverageResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.Average);
                        break;
                    case "NetMaxResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.Maximum);
                        break;
                    case "NetMinResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.Minimum);
                        break;
                    case "NetSumOfSquaresResponseTime":
                        yield return Tuple.Create("Response Time", MeasurementValueType.StdDeviation);
                        break;
                }
            }
        }

        /// <summary>
        /// The value is stored as the Hits total, the same pair GetMeasurmentsNames emits for the
        /// TotalAvailableHits column named here.
        /// </summary>
        [DataFieldName("TotalAvailableHits")]
        [DataMember]
        public double Runs
        {
            get
            {
                return GetMeasurementValue("Hits", MeasurementValueType.Total);
            }
            set
            {
                SetMeasurementValue("Hits", MeasurementValueType.Total, value);
            }
        }

        /// <summary>
        /// Reads and writes the Users average, matching the pair listed for the ActiveSessions
        /// column.
        /// </summary>
        [DataFieldName("ActiveSessions")]
        public double ActiveSessions
        {
            get
            {
                return GetMeasurementValue(
                    "Users", MeasurementValueType.Average);
            }
            set
            {
                SetMeasurementValue(
                    "Users", MeasurementValueType.Average, value);
            }
        }

        /// <summary>
        /// These accessors are virtual; Action overrides them to attach column names and forwards
        /// back to these implementations.
        /// </summary>
        public virtual double AverageResponseTime
        {
            get
            {
                return GetMeasurementValue("Response Time", MeasurementValueType.Average);
            }
            set
            {
                SetMeasurementValue("Response Time", MeasurementValueType.Average, value);
            }
        }

        public virtual double MaxResponseTime
        {
            get
            {
                return GetMeasurementValue("Response Time", MeasurementValueType.Maximum);
            }
            set
            {
                SetMeasurementValue("Response Time", MeasurementValueType.Maximum, value);
            }
        }

        public virtual double MinResponseTime
        {
            get
            {
                return GetMeasurementValue("Response Time", MeasurementValueType.Minimum);
            }
            set
            {
                SetMeasurementValue("Response Time", MeasurementValueType.Minimum, value);
            }
        }

        /// <summary>
        /// This value is kept in _sumOfSquaresResponseNetTime rather than in the store, so setting
        /// it leaves StdResponseTime unchanged; no standard deviation is computed from it here.
        /// </summary>
        public virtual double SumOfSquaresResponseTime
        {
            get { return _sumOfSquaresResponseNetTime; }
            set { _sumOfSquaresResponseNetTime = value; }
        }

        /// <summary>
        /// This is a separate StdDeviation entry in the store, read and written independently of
        /// either sum-of-squares field.
        /// </summary>
        public virtual double StdResponseTime
        {
            get
            {
                return GetMeasurementValue("Response Time", MeasurementValueType.StdDeviation);
            }
            set
            {
                SetMeasurementValue("Response Time", MeasurementValueType.StdDeviation, value);
            }
        }

        /// <summary>
        /// The gross variants use the "Response Time (including think time)" entry where the plain
        /// ones use "Response Time".
        /// </summary>
        [DataFieldName("GrossMaxResponseTime")]
        public virtual double MaxResponseTimeGross
        {
            get
            {
                return GetMeasurementValue("Response Time (including think time)", MeasurementValueType.Maximum);
            }
            set
            {
                SetMeasurementValue("Response Time (including think time)", MeasurementValueType.Maximum, value);
            }
        }

        [DataFieldName("GrossMinResponseTime")]
        public virtual double MinResponseTimeGross
        {
            get
            {
                return GetMeasurementValue("Response Time (including think time)", MeasurementValueType.Minimum);
            }
            set
            {
                SetMeasurementValue("Response Time (including think time)", MeasurementValueType.Minimum, value);
            }
        }

        [DataFieldName("GrossAverageResponseTime")]
        public virtual double AverageResponseTimeGross
        {
            get
            {
                return GetMeasurementValue("Response Time (including think time)", MeasurementValueType.Average);
            }
            set
            {
                SetMeasurementValue("Response Time (including think time)", MeasurementValueType.Average, value);
            }
        }

        /// <summary>
        /// Backed by _sumOfSquaresResponseTime, the field that SumOfSquaresResponseTime does not
        /// use.
        /// </summary>
        [DataFieldName("GrossSumOfSquaresResponseTime")]
        public virtual double SumOfSquaresResponseTimeGross
        {
            get { return _sumOfSquaresResponseTime; }
            set { _sumOfSquaresResponseTime = value; }
        }

        public virtual double StdResponseTimeGross
        {
            get
            {
                return GetMeasurementValue("Response Time (including think time)", MeasurementValueType.StdDeviation);
            }
            set
            {
                SetMeasurementValue("Response Time (including think time)", MeasurementValueType.StdDeviation, value);
            }
        }

        /// <summary>
        /// Corresponds to the pair GetMeasurmentsNames adds for TotalAvailableHits when
        /// NetAverageResponseTime is also present.
        /// </summary>
        public double AverageTimeInSystem
        {
            get
            {
                return GetMeasurementValue("Time In System", MeasurementValueType.Average);
            }
            set { SetMeasurementValue("Time In System", MeasurementValueType.Average, value); }
        }

        public double UsersDistribution
        {
            get
            {
                return GetMeasurementValue("Users Distribution", MeasurementValueType.Average);
            }
            set { SetMeasurementValue("Users Distribution", MeasurementValueType.Average, value); }
        }

        /// <summary>
        /// Stored under the Total value type, whereas UsersDistribution uses Average.
        /// </summary>
        public double HitsDistribution
        {
            get
            {
                return GetMeasurementValue("Hits Distribution", MeasurementValueType.Total);
            }
            set { SetMeasurementValue("Hits Distribution", MeasurementValueType.Total, value); }
        }

        /// <summary>
        /// The four TPS properties share the "TPS" entry name and differ only in value type.
        /// </summary>
        public double AverageTPS
        {
            get { return GetMeasurementValue("TPS", MeasurementValueType.Average); }
            set { SetMeasurementValue("TPS", MeasurementValueType.Average, value); }
        }

        public double MaxTPS
        {
            get { return GetMeasurementValue("TPS", MeasurementValueType.Maximum); }
            set { SetMeasurementValue("TPS", MeasurementValueType.Maximum, value); }
        }

        public double MinTPS
        {
            get { return GetMeasurementValue("TPS", MeasurementValueType.Minimum); }
            set { SetMeasurementValue("TPS", MeasurementValueType.Minimum, value); }
        }

        public double StdTPS
        {
            get { return GetMeasurementValue("TPS", MeasurementValueType.StdDeviation); }
            set { SetMeasurementValue("TPS", MeasurementValueType.StdDeviation, value); }
        }

        /// <summary>
        /// Every store-backed property goes through these two helpers, which depend on Measurements
        /// having been assigned; both constructors assign it.
        /// </summary>
        protected void SetMeasurementValue(String measurementName, MeasurementValueType msrmntValueType, double value)
        {
            Measurements.SetMeasurementValue(measurementName, msrmntValueType, value);
        }

        protected double GetMeasurementValue(String measurementName, MeasurementValueType msrmntValueType)
        {
            return Measurements.GetMeasurementValue(measurementName, msrmntValueType);
        }
    }
}
