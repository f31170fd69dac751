/*
 * Three validity states; declaration order gives Valid 0, Invalid 1 and Unknown 2.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public enum Validity
    {
        Valid,
        Invalid,
        Unknown
    }
}
