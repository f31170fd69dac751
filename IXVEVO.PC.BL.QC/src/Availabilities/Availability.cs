/*
 * Describes an availability search bound to the "availability" resource. It holds a search window
 * given by start time, duration and granularity, plus XML fragments for reservation, demand,
 * environment specification and conflicts. Each property maps to a wire field through FieldName,
 * and the class holds no logic.
 */
using IXVEVO.PC.BL.Availabilities;
using IXVEVO.PC.BL.QC.Api;
using IXVEVO.PC.Rest.SerializationAttributes;
using System.Xml.Linq;

namespace IXVEVO.PC.BL.QC.Availabilities
{
    public class Availability : IdResource, IAvailability
    {
        public Availability()
        : base("availability")
        {
        }

        [FieldName("search-duration")]
        public int SearchDuration
        {
            get;
            set;
        }

        [FieldName("search-start-time")]
        public string StartTime
        {
            get;
            set;
        }

        [FieldName("granularity")]
        public int Granularity
        {
            get;
            set;
        }

        /// <summary>
        /// This property and the three XDocument properties below carry whole XML sub-documents
        /// rather than scalar values.
        /// </summary>
        [FieldName("reservation-api")]
        public XDocument Resevation
        {
            get;
            set;
        }

        [FieldName("demand-apis")]
        public XDocument Demand
        {
            get;
            set;
        }

        [FieldName("env-spec-apis")]
        public XDocument EnvConfiguration
        {
            get;
            set;
        }

        [FieldName("availability-confilicts")]
        public XDocument AvailabilityConflicts
        {
            get;
            set;
        }

    }
}
