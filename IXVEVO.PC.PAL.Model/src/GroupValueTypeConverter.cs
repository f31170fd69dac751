/*
 * Turns a GroupValueType into the unit suffix shown beside a value.
 */
using System;

namespace IXVEVO.PC.PAL.Model
{
    public class GroupValueTypeConverter
    {
        public static String GroupValueTypeToString(GroupValueType type)
        {
            switch (type)
            {
                // Numeric and monitor values carry no unit and get an empty string;
                // PercentageValue gives "[%]", SecondsValue "[sec]".
                case GroupValueType.NumericValue:
                    return "";
                case GroupValueType.PercentageValue:
                    return "[%]";
                case GroupValueType.SecondsValue:
                    return "[sec]";
                case GroupValueType.MonitorsValue:
                    return "";
                // Any other value, such as an int cast to the enum, also yields an empty string
                // instead of throwing.
                default:
                    return "";
            }
        }
    }
}
