/*
 * Check-out outcome codes by declaration order: Success is 0 and AlreadyCheckedOut is 1.
 */
namespace IXVEVO.PC.BL.Versions
{
    public enum CheckOutStatus
    {
        Success,
        AlreadyCheckedOut
    }
}
