/*
 * Defines Transaction, a BaseMeasurement whose properties carry DataFieldName attributes naming
 * the source fields. Its four response-time overrides only forward to the base, so they exist to
 * bind the Net field names to them.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IXVEVO.PC.Common.Attributes;

namespace IXVEVO.PC.PAL.Model.Data
{
    [DataContract]
    public class Transaction : BaseMeasurement
    {
        /// <summary>
        /// Id is stored only as the stringId text, which the getter parses on each read, so it
        /// throws if stringId is null or not a GUID.
        /// </summary>
        public Guid Id
        {
            get { return new Guid(stringId); }
            set { stringId = value.ToString(); }
        }

        [DataFieldName("TransactionName")]
        public override string Name { get; set; }

        [DataFieldName("TransactionId")]
        public override string stringId { get; set; }
                
        /// <summary>
        /// Transactions take their response times from the Net columns rather than the plain ones
        /// CsvCollumnNames also lists.
        /// </summary>
        [DataFieldName("NetAverageResponseTime")]
        public override double AverageResponseTime
        {
            get { return base.AverageResponseTime; }
            set { base.AverageResponseTime = value; }
        }

        [DataFieldName("NetMaxResponseTime")]
        public override double MaxResponseTime
        {
            get { return base.MaxResponseTime; }
            set { base.MaxResponseTime = value; }
        }

        [DataFieldName("NetMinResponseTime")]
        public override double MinResponseTime
        {
            get { return base.MinResponseTime; }
            set { base.MinResponseTime = value; }
        }

        [DataFieldName("NetSumOfSquaresResponseTime")]
        public override double SumOfSquaresResponseTime
        {
            get { return base.SumOfSquaresResponseTime; }
            set { base.SumOfSquaresResponseTime = value; }
        }

    }
}
