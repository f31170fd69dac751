/*
 * Groups demand ID, purpose and filter as three settable string properties.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IReasonWithDemandIDPurposeAndFilter
    {
        string DemandID { get; set; }
        string Purpose { get; set; }
        string Filter { get; set; }
    }
}
