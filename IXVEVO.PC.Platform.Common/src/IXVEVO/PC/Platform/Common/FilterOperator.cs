/*
 * Operators a filter can apply; Between comes first, so it is the default value 0.
 */
namespace IXVEVO.PC.Platform.Common
{
  public enum FilterOperator
  {
    Between,
    EqualTo,
    GreaterThan,
    GreaterThanOrEqualTo,
    LessThan,
    LessThanOrEqualTo,
    NotEqualTo
  }
}
