/*
 * Exercises the date-range helpers and the date formatting helpers on fixed inputs, comparing each
 * result with an exactly built expected value or string.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.Platform.Common;
using Xunit;
using Assert = Xunit.Assert;

namespace IXVEVO.Tests
{
    public class PlatformCommonTests
    {
        [Fact]
        public void DateRangeTypeGivesItsRange()
        {
            // A last-week range taken at mid-afternoon is expected to cover seven whole days: it
            // starts at midnight six days before the reference day and ends at the midnight after
            // it, so the time of day is dropped.
            DateRange range = DateRange.ToDateRange(DateRangeType.LastWeek, new DateTime(2020, 3, 10, 15, 30, 0));
            Assert.Equal(new DateRange(new DateTime(2020, 3, 4), new DateTime(2020, 3, 11)), range);
            // The display text for a range type is read from resources and then mapped back to its
            // filter value name, so the two lookups must agree.
            Assert.Equal("LastMonth", DateRange.GetKnownDateRangeFilterValue(DateRange.GetDateRangeTypeTextFromResource(DateRangeType.LastMonth)));
        }

        [Fact]
        public void FilterExpressionRoundTrips()
        {
            DateRange after = new DateRange(new DateTime(2020, 3, 10), DateUtils.MaxValue);
            // A range open to the maximum date must survive conversion to a filter expression and
            // back unchanged.
            Assert.Equal(after, DateRange.ToDateRange(after.ToFilterExpression()));
            DateRange tenth = DateRange.ToDateRange("2020-03-10", FilterOperator.EqualTo);
            // An equal-to filter covers the whole named day and ends one millisecond before the
            // next midnight.
            Assert.Equal(new DateRange(new DateTime(2020, 3, 10), new DateTime(2020, 3, 11).AddMilliseconds(-1)), tenth);
            // A less-or-equal filter keeps the same end but opens the start to the minimum date.
            Assert.Equal(new DateRange(DateUtils.MinValue, tenth.End), DateRange.ToDateRange("2020-03-10", FilterOperator.LessThanOrEqualTo));
            // Two adjacent single days combine into one range, from the earlier day's start to the
            // later day's end, regardless of list order.
            Assert.Equal(new DateRange(tenth.Start, new DateTime(2020, 3, 12).AddMilliseconds(-1)),
                DateRange.Combine(new List<DateRange> { DateRange.ToDateRange("2020-03-11", FilterOperator.EqualTo), tenth }));
        }

        [Fact]
        public void JavaDateRoundTrips()
        {
            DateTime time = new DateTime(2020, 3, 10, 15, 30, 5);
            // The format has a space between date and time and keeps seconds, and reading it back
            // gives the same moment.
            Assert.Equal("2020-03-10 15:30:05", time.ToJavaDate());
            Assert.Equal(time, DateUtils.FromJavaDate(time.ToJavaDate()));
            Assert.Equal("2020-03-10 15:30:05", DateUtils.FormatDateTime("2020-03-10 15:30:05"));
        }
    }
}
