/*
 * Holds the counts behind a resource reason for an automatch allocation demand, all kept as
 * strings, and derives the pool total from them. It reports the Resource reason type, calls Visit
 * with its own static type and maps to the automatch could-not-be-allocated summary type.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class AllocationReasonAutomatch : BaseReason, IAutomatchReasonDataHolder, IReasonWithDemandIDPurposeAndFilter
    {
        #region Automatch Properties

        public string Requested { get; set; }

        public string Filter { get; set; }

        public string FeasibleAmount { get; set; }

        public string DemandID { get; set; }

        public string NonOperational { get; set; }

        public string NotAvailable { get; set; }

        public string InUseByThisProject { get; set; }

        public string InUseByOtherProjects { get; set; }

        public string InUseByThisTimeslot { get; set; }

        public string TotalRequestedForDemandTypeAndFilter { get; set; }

        public string Purpose { get; set; }

        /// <summary>
        /// Recomputed on each read by summing the six counts, with null or empty ones counting as
        /// zero. For example, FeasibleAmount "2" and NonOperational "1" with the rest unset gives
        /// "3".
        /// </summary>
        public string TotalInPoolForDemandTypeAndFilter
        {
            get { return SumNumbersReturnString(FeasibleAmount, NonOperational, NotAvailable, InUseByThisProject, 
                                                InUseByOtherProjects, InUseByThisTimeslot); }
        }

        #endregion

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.Resource; }
        }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(AllocationAutomatchSummaryReasonCouldNotBeAllocated);
        }
    }
}
