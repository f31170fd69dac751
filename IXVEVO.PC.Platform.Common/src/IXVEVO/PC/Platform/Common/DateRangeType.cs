/*
 * Named date ranges: four Last values, then Today, Tomorrow and Next ones.
 */
namespace IXVEVO.PC.Platform.Common
{
  public enum DateRangeType
  {
    LastDay,
    LastWeek,
    LastMonth,
    LastTwoMonths,
    Today,
    Tomorrow,
    NextWeek,
    NextMonth
  }
}
