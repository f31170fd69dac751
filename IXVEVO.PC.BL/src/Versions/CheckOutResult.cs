/*
 * Check-out outcome, message and checking-out user; a new instance reports Success until Status is
 * changed.
 */
namespace IXVEVO.PC.BL.Versions
{
    public class CheckOutResult
    {
        public CheckOutResult()
        {
            Status = CheckOutStatus.Success;
        }

        public string Message { get; set; }

        public CheckOutStatus Status { get; set; }

        public string CheckOutUser { get; set; }
    }
}
