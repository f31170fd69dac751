/*
 * Two-value enum; CompleteRun is 0 and so the default value.
 */
namespace IXVEVO.PC.LTOM.Model
{
    public enum TrendRangeEnum
    {
        CompleteRun,
        PartOfRun
    }
}
