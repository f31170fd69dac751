/*
 * Carries Requested and Max values as strings; no numeric typing is enforced.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IVUserReasonDataHolder
    {
        string Requested { get; set; }
        string Max { get; set; }
    }
}
