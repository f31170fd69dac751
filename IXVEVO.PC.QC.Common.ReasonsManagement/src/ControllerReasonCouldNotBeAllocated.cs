/*
 * Describes a controller that could not be allocated, carrying pool counts and a controller type
 * that decides both the purpose text and the summary type. Filter and purpose are fixed by the
 * class, so values assigned to them are dropped.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ControllerReasonCouldNotBeAllocated : BaseReason, IAutomatchReasonDataHolder, 
                                                        IReasonWithDemandIDPurposeAndFilter
    {
        #region Automatch Properties

        public string ControllerType { get; set; }
        public string DemandID { get; set; }
        public string Purpose 
        {
            get
            {
                return IsCPlusLG ? Strings.ControllerPlusLGPurpose : Strings.ControllerPurpose;
            }

            set
            {

            }
        }

        public string Filter 
        { 
            get
            {
                return DefaultFilter;
            }
            
            set
            {
                
            }
        }

        public string NonOperational { get; set; }

        public string NotAvailable { get; set; }

        public string InUseByThisProject { get; set; }

        public string InUseByOtherProjects { get; set; }

        public string InUseByThisTimeslot { get; set; }

        /// <summary>
        /// Exact, case-sensitive match on "C+LG"; a null or differently cased type counts as a
        /// plain controller.
        /// </summary>
        public bool IsCPlusLG
        {
            get { return ControllerType == "C+LG"; }
        }


        /// <summary>
        /// Sums the five counts, treating null or empty as zero; unlike the allocation reason, it
        /// has no feasible amount to add.
        /// </summary>
        public string TotalInPoolForDemandTypeAndFilter 
        { 
            get
            {
                return SumNumbersReturnString(NonOperational, NotAvailable, InUseByThisProject, InUseByOtherProjects, InUseByThisTimeslot);
            }
        }

        #endregion

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Same switch as Purpose: "C+LG" maps to the controller plus LG summary, anything else to
        /// the plain controller summary.
        /// </summary>
        public override Type SummaryReasonType()
        {
            if (!IsCPlusLG)
                return typeof(ControllerSummaryReasonCouldNotBeAllocated);
            else
                return typeof(ControllerPlusLGSummaryReasonCouldNotBeAllocated);

        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.Resource;  }
        }

    }
}
