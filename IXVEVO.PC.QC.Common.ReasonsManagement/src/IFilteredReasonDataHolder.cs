/*
 * Extends the automatch holder with settable requested, feasible and requested-total figures, all
 * typed as strings.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IFilteredReasonDataHolder : IAutomatchReasonDataHolder
    {
        string Requested { get; set; }
        string FeasibleAmount { get; set; }
        string TotalRequestedForDemandTypeAndFilter { get; set; }
    }
}
