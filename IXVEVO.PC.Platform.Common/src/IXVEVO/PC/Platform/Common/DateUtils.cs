/*
 * Converts dates to and from the fixed "yyyy-MM-dd HH:mm:ss" and "HH:mm:ss" patterns, and provides
 * strict before/after comparisons. MinValue and MaxValue are the bounds DateRange uses to mark
 * open-ended ranges.
 */
namespace IXVEVO.PC.Platform.Common
{
  using System;
  using System.Globalization;
  using System.Resources;
  ///<summary>
  /// 2010-04-28 基于java时间格式
  ///</summary>
  public static class DateUtils
  {
    public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
    public const string TIME_FORMAT = "HH:mm:ss";
    public static readonly DateTime MinValue = new DateTime(1970, 1, 1);
    public static readonly DateTime MaxValue = new DateTime(2100, 12, 31);

    public static string ToJavaDate(this DateTime value)
    {
      return value.ToString(DATE_TIME_FORMAT, SetDelimiter());
    }

    /// <summary>
    /// 基本java的分隔符格式
    /// </summary>
    /// <returns></returns>
    private static DateTimeFormatInfo SetDelimiter()
    {
      // Each call builds a new format info with ':' as the time separator, so the output does not
      // depend on the current culture's separators.
      return new DateTimeFormatInfo
               {
                 TimeSeparator = ":",
                 DateSeparator = "-"
               };
    }

    public static DateTime FromJavaDate(string value)
    {
      // Throws FormatException unless the text matches DATE_TIME_FORMAT exactly.
      return DateTime.ParseExact(value, DATE_TIME_FORMAT, SetDelimiter());
    }

    public static string ToJavaTime(this DateTime value)
    {
      return value.ToString(TIME_FORMAT, SetDelimiter());
    }

    public static bool After(this DateTime value, DateTime param)
    {
      // The comparison is strict, so equal times count as neither after nor before.
      return value > param;
    }

    public static bool Before(this DateTime value, DateTime param)
    {
      return value < param;
    }

    public static string FormatDateTime(string dateTime)
    {
      // The input must match DATE_TIME_FORMAT. The output uses the resource format string under
      // the current culture.
      DateTime dt = DateTime.ParseExact(dateTime, DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
      return dt.ToString(IXVEVO.PC.Platform.Common.Resources.DateRange.DateTimeFormatString);
    }
  }
}
