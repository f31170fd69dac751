/*
 * Version-control state by declaration order: Checked_Out is 0 and Checked_In is 1.
 */
namespace IXVEVO.PC.BL.Versions
{
    public enum VcStatus
    {
        Checked_Out,
        Checked_In
    }
}
