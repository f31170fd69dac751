/*
 * Holds in-use amounts for this and other projects plus a feasible amount, all as strings.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IVUserReasonNotEnoughDueToPCTotalDataHolder
    {
        string InUseByThisProject { get; set; }
        string InUseByOtherProjects { get; set; }
        string FeasibleAmount { get; set; }
    }
}
