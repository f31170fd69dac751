/*
 * Undo-check-out outcome codes by declaration order: Success is 0 and NotCheckedOut is 1.
 */
namespace IXVEVO.PC.BL.Versions
{
    public enum UndoCheckOutStatus
    {
        Success,
        NotCheckedOut
    }
}
