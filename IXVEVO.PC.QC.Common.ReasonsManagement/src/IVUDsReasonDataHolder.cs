/*
 * Carries Requested and Available values as strings rather than numbers.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IVUDsReasonDataHolder
    {
        string Requested { get; set; }
        string Available { get; set; }
    }
}
