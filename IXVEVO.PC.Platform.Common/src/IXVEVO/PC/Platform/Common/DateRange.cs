/*
 * Models an inclusive span between Start and End, with set-style queries (include, overlap, gap,
 * abut) built on day-granular arithmetic. It also builds ranges from named periods, free-text
 * expressions and filter operators. A range whose Start lies after End counts as empty, and the
 * parse methods return a copy of Empty's values when they cannot build a range. A static
 * constructor builds two lookups between DateRangeType values and their localized resource texts,
 * one in each direction.
 */
namespace IXVEVO.PC.Platform.Common
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.Linq;

  //This class defines an interval of time into which an activity is scheduled.
  public class DateRange : IComparable
  {
    /// <summary>
    /// Start is three months after End, so IsEmpty is true. The instance is shared and its
    /// properties are settable, so callers must not modify it.
    /// </summary>
    public static readonly DateRange Empty = new DateRange(new DateTime(2000, 4, 1), new DateTime(2000, 1, 1));

    public DateTime Start
    {
      get;
      set;
    }

    public DateTime End
    {
      get;
      set;
    }

    private static Dictionary<DateRangeType, string> DateRangeTypeResources
    {
      get;
      set;
    }

    private static Dictionary<string, DateRangeType> DateRangeTypes
    {
      get;
      set;
    }

    public static DateRange TillToday
    {
      get
      {
        // Creates a new instance on each read. End is the next midnight, so every moment of today
        // is included.
        return new DateRange(new DateTime(1900, 1, 1), DateTime.Today.AddDays(1));
      }
    }

    static DateRange()
    {
      DateRangeTypeResources = new Dictionary<DateRangeType, string>
             {
                 { DateRangeType.LastDay, Common.Resources.DateRange.LastDay },
                 { DateRangeType.LastWeek, Common.Resources.DateRange.LastWeek },
                 { DateRangeType.LastMonth, Common.Resources.DateRange.LastMonth },
                 { DateRangeType.LastTwoMonths, Common.Resources.DateRange.LastTwoMonths },
                 { DateRangeType.Today, Common.Resources.DateRange.Today },
                 { DateRangeType.Tomorrow, Common.Resources.DateRange.Tomorrow },
                 { DateRangeType.NextWeek, Common.Resources.DateRange.NextWeek },
                 { DateRangeType.NextMonth, Common.Resources.DateRange.NextMonth }
             };

      DateRangeTypes = new Dictionary<string, DateRangeType>();

      foreach (var kvp in DateRangeTypeResources)
      {
        // The reverse lookup maps resource text to its type. Add throws if two types share the
        // same text, which would fail the type initializer.
        DateRangeTypes.Add(kvp.Value, kvp.Key);
      }
    }

    //Constructor
    public DateRange(DateTime start, DateTime end)
    {
      this.Start = start;
      this.End = end;
    }

    /// <summary>
    /// Returns true if Start is greater than End.
    /// </summary>
    /// <returns></returns>
    public bool IsEmpty()
    {
      return Start.After(End);
    }

    /// <summary>
    /// Returns true if the specified Date lies within the interval defined by Start and End.
    /// </summary>
    public bool IsIncludes(DateTime arg)
    {
      // Both ends are inclusive: a range from the 1st to the 5th includes a moment exactly at End
      // on the 5th.
      return !arg.Before(Start) && !arg.After(End);
    }

    public bool IsIncludes(DateRange arg)
    {
      return IsIncludes(arg.Start) && IsIncludes(arg.End);
    }

    /// <summary>
    /// Returns true if part of the date range lies within the interval defined by Start and End.
    /// </summary>
    public bool IsOverlaps(DateRange arg)
    {
      // Covers three cases: this Start inside arg, this End inside arg, or arg lying wholly inside
      // this range.
      return (arg.IsIncludes(this.Start) || arg.IsIncludes(this.End) || this.IsIncludes(arg));
    }

    public DateRange Gap(DateRange arg)
    {
      // Returns the shared Empty instance rather than a new one.
      if (IsOverlaps(arg))
        return Empty;

      DateRange earlyRange, lateRange;
      if (CompareTo(arg) < 0)
      {
        earlyRange = this;
        lateRange = arg;
      }
      else
      {
        earlyRange = arg;
        lateRange = this;
      }
      DateTime gapStartDate = earlyRange.End;
      // The gap runs from the day after the earlier End to the day before the later Start. For
      // ranges from the 1st to the 5th and from the 10th to the 12th, the gap runs from the 6th to
      // the 9th.
      return new DateRange(gapStartDate.AddDays(1), lateRange.Start.AddDays(-1));
    }

    public bool IsAbuts(DateRange arg)
    {
      // Ranges from the 1st to the 5th and from the 6th to the 8th give a gap from the 6th to the
      // 5th, which is empty, so they abut.
      return !IsOverlaps(arg) && Gap(arg).IsEmpty();
    }

    /// <summary>
    /// Determines whether the specified range collection is contiguous, meaning that each range
    /// abuts the next.
    /// </summary>
    public static bool IsContiguous(List<DateRange> args)
    {
      // Sorts the caller's list in place using CompareTo. An empty list or a single-item list
      // returns true.
      args.Sort();

      for (int i = 0; i < args.Count - 1; i++)
      {
        if (!args[i].IsOverlaps(args[i + 1]) && !args[i].IsAbuts(args[i + 1]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Combines the specified date ranges into one time range.
    /// </summary>
    public static DateRange Combine(List<DateRange> args)
    {
      args.Sort();

      // An empty list passes this check and then throws ArgumentOutOfRangeException at args[0].
      if (!IsContiguous(args))
        throw new ArgumentException("Unable to combine date ranges");

      return new DateRange(args[0].Start, args[args.Count - 1].End);
    }

    public int CompareTo(
        Object arg)
    {
      // A non-DateRange argument throws InvalidCastException here. Ranges are ordered by Start,
      // then by End.
      DateRange range = (DateRange)arg;

      if (Start.Equals(range.Start))
        return End.CompareTo(range.End);

      return Start.CompareTo(range.Start);
    }

    public DateRange GetContainer(DateRange[] args)
    {
      // Sorts the caller's array in place, so the container with the earliest Start wins. Returns
      // null when no range contains this one.
      Array.Sort(args);

      foreach (DateRange container in args)
      {
        if (container.IsIncludes(this))
          return container;
      }
      return null;
    }

    public IList<DateRange> GetOverlaps(DateRange[] ranges)
    {
      IList<DateRange> overlaps = new List<DateRange>();
      // Keeps the input order and includes ranges that merely touch at an inclusive boundary.
      foreach (DateRange range in ranges)
      {
        if (IsOverlaps(range))
          overlaps.Add(range);
      }
      return overlaps;
    }

    /// <summary>
    /// Returns corresponding date range of specified type
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static DateRange ToDateRange(DateRangeType type, DateTime now)
    {
      // 当天的零时
      DateTime end = new DateTime(now.Year, now.Month, now.Day).AddDays(1);

      // end starts at the next midnight after now and is kept by the Last* cases that reuse it.
      DateTime start;

      switch (type)
      {
        // Any unlisted enum value falls through to LastDay.
        default:
        case DateRangeType.LastDay:
          // Yesterday from 00:00:00 to 23:59:59, so the final second fraction falls outside
          // IsIncludes.
          start = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddDays(-1);
          end = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(-1);
          break;

        case DateRangeType.LastWeek:
          // If now is 14:00 on the 15th, end is 00:00 on the 16th and start is 00:00 on the 9th.
          start = end.AddDays(-7);
          break;

        case DateRangeType.LastMonth:
          // AddMonths clamps to month length: if end is the 31st of a month, start becomes the
          // last day of the previous month if that month is shorter.
          start = end.AddMonths(-1);
          break;

        case DateRangeType.LastTwoMonths:
          start = end.AddMonths(-2);
          break;

        case DateRangeType.Today:
          // Ends at 23:59:59, unlike the Last* cases, which end at the next midnight.
          start = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
          end = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
          break;

        case DateRangeType.Tomorrow:
          // 明日的零点
          start = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddDays(1);
          end = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(1);
          break;

        case DateRangeType.NextWeek:
          // Starts at the last whole second of today and runs seven days.
          start = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
          end = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddDays(7);
          break;

        case DateRangeType.NextMonth:
          // Starts at the last whole second of today and runs one calendar month.
          start = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
          end = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59).AddMonths(1);
          break;
      }

      return new DateRange(start, end);
    }

    #region override method

    public override bool Equals(Object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // The exact type check makes a subclass instance never equal to a DateRange.
      if (obj.GetType() != typeof(DateRange)) return false;

      return Equals((DateRange)obj);
    }

    public bool Equals(DateRange other)
    {
      if (ReferenceEquals(null, other)) return false;
      if (ReferenceEquals(this, other)) return true;
      return other.Start.Equals(Start) && other.End.Equals(End);
    }

    public override int GetHashCode()
    {
      // The hash comes from the current-culture text of Start and End. The properties are
      // settable, so changing a range held in a hashed collection changes its hash.
      return string.Format("{0}_{1}", Start, End).GetHashCode();
    }

    #endregion

    /// <summary>
    /// 获取报告时段的资源文本
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string GetDateRangeTypeTextFromResource(DateRangeType type)
    {
      // An empty string is returned for a type that has no resource text.
      string result = string.Empty;

      if (DateRangeTypeResources.ContainsKey(type))
      {
        result = DateRangeTypeResources[type];
      }

      return result;
    }

    /// <summary>
    /// 获取已知的筛选值
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string GetKnownDateRangeFilterValue(string text)
    {
      string result = text;

      if (DateRangeTypes.ContainsKey(text))
      {
        // Text matching a resource string is replaced by the enum name, for example the LastWeek
        // text becomes "LastWeek". Any other text is returned unchanged.
        result = DateRangeTypes[text].ToString();
      }

      return result;
    }

    /// <summary>
    /// 将表达式转换为日期范围
    /// </summary>
    /// <param name="expression">表达式：'2009-01-01','&gt;2009-01-01','&lt;2010-02-02'</param>
    /// <returns></returns>
    public static DateRange ToDateRange(string expression)
    {
      // A fresh copy of Empty's values lets the code below set Start and End without touching the
      // shared Empty. If nothing matches, the result stays empty.
      DateRange result = new DateRange(Empty.Start, Empty.End);

      string oper;
      string dateString;

      // An empty string throws IndexOutOfRangeException here. A leading digit means an exact-day
      // expression.
      if (char.IsDigit(expression[0]))
      {
        oper = "=";
        dateString = expression;
      }
      else
      {
        int index = 0;
        for (; index < expression.Length; index++)
        {
          if (char.IsDigit(expression[index])) break;
        }

        // Everything before the first digit is the operator, so ">=" is taken as one operator,
        // matches no branch, and leaves the result empty.
        oper = expression.Substring(0, index);
        dateString = expression.Substring(index, expression.Length - index);
      }

      DateTime date;
      // TryParse uses the current culture, which pairs with ToShortDateString in
      // ToFilterExpression.
      if (DateTime.TryParse(dateString, out date))
      {
        if (oper == "=")
        {
          result.Start = date;
          // Covers the whole day up to its last millisecond.
          result.End = date.AddDays(1).AddMilliseconds(-1);
        }
        else if (oper == ">")
        {
          result.Start = date;
          // Open-ended ranges use DateUtils bounds as sentinels, which ToFilterExpression
          // recognizes.
          result.End = DateUtils.MaxValue;
        }
        else if (oper == "<")
        {
          result.Start = DateUtils.MinValue;
          result.End = date;
        }
      }

      return result;
    }

    /// <summary>
    /// 将过滤条件转换为日期范围
    /// </summary>
    /// <param name="filter"></param>
    /// <param name="filterOperator"></param>
    /// <returns></returns>
    public static DateRange ToDateRange(string filter, FilterOperator filterOperator)
    {
      DateRange result = new DateRange(Empty.Start, Empty.End);

      string format = Common.Resources.DateRange.FilterDateFormat;

      DateTime start, end, date;
      if (filterOperator == FilterOperator.Between && filter.Contains("@"))
      {
        // A part that fails to parse yields DateTime.MinValue. A Between filter with no '@'
        // reaches the else branch, matches no operator there and stays empty.
        DateTime.TryParseExact(filter.Split('@')[0], format, CultureInfo.InvariantCulture, DateTimeStyles.None, out start);
        DateTime.TryParseExact(filter.Split('@')[1], format, CultureInfo.InvariantCulture, DateTimeStyles.None, out end);

        result.Start = start;
        // End is moved to the last millisecond of the end day, so that whole day is included.
        result.End = end.AddDays(1).AddMilliseconds(-1);
      }
      else if (DateTime.TryParseExact(filter, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
      {
        if (filterOperator == FilterOperator.EqualTo)
        {
          result.Start = date;
          result.End = date.AddDays(1).AddMilliseconds(-1);
        }
        else if (filterOperator == FilterOperator.GreaterThan)
        {
          // Start is the last millisecond of the given day, and IsIncludes is inclusive.
          result.Start = date.AddDays(1).AddMilliseconds(-1);
          result.End = DateUtils.MaxValue;
        }
        else if (filterOperator == FilterOperator.GreaterThanOrEqualTo)
        {
          result.Start = date;
          result.End = DateUtils.MaxValue;
        }
        else if (filterOperator == FilterOperator.LessThan)
        {
          result.Start = DateUtils.MinValue;
          // End is one millisecond before the given date.
          result.End = date.AddMilliseconds(-1);
        }
        else if (filterOperator == FilterOperator.LessThanOrEqualTo)
        {
          result.Start = DateUtils.MinValue;
          result.End = date.AddDays(1).AddMilliseconds(-1);
        }
        else if (filterOperator == FilterOperator.NotEqualTo)
        {
          result.Start = date.AddMilliseconds(-1);
          result.End = date.AddDays(1).AddMilliseconds(-1);
        }
      }

      return result;
    }

    public string ToFilterExpression()
    {
      string result;

      // The sentinel checks mirror the ">" and "<" forms of ToDateRange(string). Any other range
      // is written as its Start day only, which parses back as that whole day.
      if (End == DateUtils.MaxValue)
      {
        result = string.Format(">{0}", Start.ToShortDateString());
      }
      else if (Start == DateUtils.MinValue)
      {
        result = string.Format("<{0}", End.ToShortDateString());
      }
      else
      {
        result = string.Format("{0}", Start.ToShortDateString());
      }

      return result;
    }
  }
}
