/*
 * Pairs a check-in result with a check-out result for one combined operation.
 */
namespace IXVEVO.PC.BL.Versions
{
    public class CheckInKeepOutResult
    {
        public CheckInResult CheckInResult { get; set; }

        public CheckOutResult CheckOutResult { get; set; }
    }
}
