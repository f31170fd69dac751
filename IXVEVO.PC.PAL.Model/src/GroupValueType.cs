/*
 * Unit kinds for group values; GroupValueTypeConverter turns them into label suffixes.
 */
namespace IXVEVO.PC.PAL.Model
{
    public enum GroupValueType
    {
        NumericValue,
        PercentageValue,
        SecondsValue,
        MonitorsValue
    }
}
