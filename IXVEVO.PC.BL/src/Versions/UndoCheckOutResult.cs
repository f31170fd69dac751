/*
 * Undo-check-out outcome and message; a new instance reports Success until Status is changed.
 */
namespace IXVEVO.PC.BL.Versions
{
    public class UndoCheckOutResult
    {
        public UndoCheckOutResult()
        {
            Status = UndoCheckOutStatus.Success;
        }

        public string Message { get; set; }

        public UndoCheckOutStatus Status { get; set; }
    }
}
