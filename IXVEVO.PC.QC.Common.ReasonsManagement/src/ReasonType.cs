/*
 * Four reason categories; declaration order gives License 0 through General 3.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public enum ReasonType
    {
        License,
        Resource,
        LinkedEntity,
        General
    }
}
