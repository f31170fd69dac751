/*
 * Holds the amount in use by other timeslots and a feasible amount, as strings.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public interface IVUserReasonNotEnoughDueToProjectTotalDataHolder
    {
        string InUseByOtherTimeslots { get; set; }
        string FeasibleAmount { get; set; }
    }
}
