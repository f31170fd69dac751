/*
 * A serializable run count tied to a start time, with an addition operator for combining counts.
 */
using System;
using System.Runtime.Serialization;
using IXVEVO.PC.Common;
using IXVEVO.PC.Common.Attributes;

namespace IXVEVO.PC.PAL.Model.Data
{
    [DataContract]
    public class TimeBasedData
    {
        [DataMember]
        public DateTime Start { get; set; }

        [DataMember]
        public int Runs { get; set; }

        /// <summary>
        /// Sums Runs and keeps the left operand's Start. For example, 3 runs plus 4 runs gives 7
        /// runs.
        /// </summary>
        public static TimeBasedData operator +(TimeBasedData left, TimeBasedData right)
        {
            return new TimeBasedData(){Runs = left.Runs + right.Runs, Start = left.Start};
        }
    }
}
