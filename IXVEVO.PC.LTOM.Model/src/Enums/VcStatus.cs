/*
 * Two-value enum; Checked_Out is 0 and therefore the default value.
 */
namespace IXVEVO.PC.LTOM.Model.Enums
{
    public enum VcStatus
    {
        Checked_Out,
        Checked_In
    }
}
