/*
 * Check-in outcome and message; a new instance reports Success until Status is changed.
 */
namespace IXVEVO.PC.BL.Versions
{
    public class CheckInResult
    {
        public CheckInResult()
        {
            Status = CheckInStatus.Success;
        }

        public string Message { get; set; }

        public CheckInStatus Status { get; set; }
    }
}
