using System;
using System.Globalization;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    /// <summary>
    /// Dates as the server writes them in the reasons XML.
    /// </summary>
    internal static class DateUtils
    {
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Throws FormatException unless the text is "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static DateTime StringToDateTime(string value)
        {
            return DateTime.ParseExact(value, DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
