/*
 * Three severity levels; declaration order gives Error 0, Warning 1 and Info 2.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public enum ErrorLevel
    {
        Error,
        Warning,
        Info
    }
}
