/*
 * Holds automatch pool figures as strings. TotalInPoolForDemandTypeAndFilter has only a getter, so
 * implementers must derive or store it themselves.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IAutomatchReasonDataHolder
    {
        string NonOperational { get; set; }
        string NotAvailable { get; set; }
        string InUseByThisProject { get; set; }
        string InUseByOtherProjects { get; set; }
        string InUseByThisTimeslot { get; set; }
        string TotalInPoolForDemandTypeAndFilter { get; }
    }
}
