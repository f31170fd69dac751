/*
 * Statistic kinds for a measurement, marked so data contract serializers carry each member.
 */
using System.Runtime.Serialization;

namespace IXVEVO.PC.PAL.Model
{
    [DataContract]
    public enum MeasurementValueType
    {
        [EnumMember] Average,
        [EnumMember] Minimum,
        [EnumMember] Maximum,
        [EnumMember] StdDeviation,
        [EnumMember] Total
    }
}
