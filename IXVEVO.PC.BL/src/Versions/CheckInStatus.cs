/*
 * Check-in outcome codes by declaration order: Success is 0 and NotCheckedOut is 1.
 */
namespace IXVEVO.PC.BL.Versions
{
    public enum CheckInStatus
    {
        Success,
        NotCheckedOut
    }
}
