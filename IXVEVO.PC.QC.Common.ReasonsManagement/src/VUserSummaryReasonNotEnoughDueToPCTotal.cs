/*
 * VUser summary reason that adds the amounts in use by this project and by other projects to the
 * base Requested and Max. It combines all three into TotalRequested, which the main message sets
 * against Max, and the bullet message lists the three separately.
 */
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System.Collections.Generic;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class VUserSummaryReasonNotEnoughDueToPCTotal : VUserSummaryReason, IVUserReasonNotEnoughDueToPCTotalDataHolder
    {
        public VUserSummaryReasonNotEnoughDueToPCTotal(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("InUseByThisProject")]
        public string InUseByThisProject { get; set; }

        [PropertyLabel("InUseByOtherProjects")]
        public string InUseByOtherProjects { get; set; }

        [PropertyLabel("FeasibleAmount")]
        public string FeasibleAmount { get; set; }

        [PropertyLabel("TotalRequested")]
        public string TotalRequested
        {
            get 
            {
                // Recomputed on each read by the base helper from three strings. After
                // initialization all three are "0" until an update fills them.
                return SumNumbersReturnString(InUseByThisProject, InUseByOtherProjects, Requested);
            }
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.VUserReasonNotEnoughDueToPCTotalL0, new List<string> { "TotalRequested", "Max" }); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return new ReasonMessage(Messages.VUserReasonNotEnoughDueToPCTotalL2, new List<string> { "Requested", "InUseByThisProject", "InUseByOtherProjects" }, null, true); }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
            // The base call resets Requested and Max first, and then the two in-use counts are set
            // to "0".
            base.InitializeSummaryReasonIfNeeded();

            InUseByThisProject = "0";
            InUseByOtherProjects = "0";
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // The base copies Requested and Max before the cast requires
            // VUserReasonNotEnoughDueToPCTotal, so a plain VUserReason has its base values copied
            // before this method throws.
            base.UpdateSummaryWithReason(reason);

            VUserReasonNotEnoughDueToPCTotal notEnoughReason = (VUserReasonNotEnoughDueToPCTotal)reason;
            InUseByThisProject = notEnoughReason.InUseByThisProject;
            InUseByOtherProjects = notEnoughReason.InUseByOtherProjects;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }
}
