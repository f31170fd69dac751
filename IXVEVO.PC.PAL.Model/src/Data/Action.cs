/*
 * Action is a serializable measurement for a single page, identified by PAGE_ID and named by PAGE.
 * Its numeric Id is not stored separately: it is parsed from, and written back to, the string
 * stringId under invariant culture. The response time overrides add column names and pass straight
 * through to BaseMeasurement. As a result, reads and writes still reach the base storage: the
 * Measurements store, or the net sum-of-squares field.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using IXVEVO.PC.Common.Attributes;

namespace IXVEVO.PC.PAL.Model.Data
{
    [DataContract]
    public class Action : BaseMeasurement
    {
		    /// <summary>
		    /// Computed from stringId on each read, so the two can never disagree. For example,
		    /// setting 12 stores "12" and a stringId of "3.5" reads back as 3.5. A non-numeric
		    /// stringId makes the getter throw FormatException, and a null one makes it throw
		    /// ArgumentNullException.
		    /// </summary>
		    public double Id
        {
            get
            {
                return double.Parse(stringId, CultureInfo.InvariantCulture);
            }
            set
            {
                stringId = value.ToString(CultureInfo.InvariantCulture);
            }

        }

        [DataFieldName("PAGE_ID")]
        public override String stringId{get;set;}

        [DataFieldName("PAGE")]
        public override string Name { get; set; }


        /// <summary>
        /// Each override only attaches a column name; the value still lives wherever the base
        /// accessor keeps it.
        /// </summary>
        [DataFieldName("AverageResponseTime")]
        public override double AverageResponseTime
        {
            get
            {
                return base.AverageResponseTime;
            }
            set
            {
                base.AverageResponseTime = value;
            }
        }
        [DataFieldName("MaxResponseTime")]
        public override double MaxResponseTime
        {
            get
            {
                return base.MaxResponseTime;
            }
            set
            {
                base.MaxResponseTime = value;
            }
        }
        [DataFieldName("MinResponseTime")]
        public override double MinResponseTime
        {
            get
            {
                return base.MinResponseTime;
            }
            set
            {
                base.MinResponseTime = value;
            }
        }
        [DataFieldName("SumOfSquaresResponseTime")]
        public override double SumOfSquaresResponseTime
        {
            get
            {
                return base.SumOfSquaresResponseTime;
            }
            set
            {
                base.SumOfSquaresResponseTime = value;
            }
        }

    }
}
