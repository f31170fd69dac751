/*
 * VUser summary reason that adds the amount held by other timeslots, and a feasible amount, to the
 * base Requested and Max. TotalRequested combines Requested with the other-timeslot amount for the
 * main message, and the bullet message shows those two parts.
 */
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class VUserSummaryReasonNotEnoughDueToProjectTotal : VUserSummaryReason, IVUserReasonNotEnoughDueToProjectTotalDataHolder
    {
        public VUserSummaryReasonNotEnoughDueToProjectTotal(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("InUseByOtherTimeslots")]
        public string InUseByOtherTimeslots { get; set; }

        [PropertyLabel("FeasibleAmount")]
        public string FeasibleAmount { get; set; }

        [PropertyLabel("TotalRequested")]
        public string TotalRequested
        {
            get
            {
                // Derived on each read by the base helper SumNumbersReturnString from Requested
                // and InUseByOtherTimeslots; FeasibleAmount takes no part in it.
                return SumNumbersReturnString(Requested, InUseByOtherTimeslots);
            }
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.VUserReasonNotEnoughDueToProjectTotalL0, new List<string> { "TotalRequested", "Max" }); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return new ReasonMessage(Messages.VUserReasonNotEnoughDueToProjectTotalL2, new List<string> { "Requested", "InUseByOtherTimeslots" }); }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
            // The base resets Requested and Max, then both fields of this class are set to "0", so
            // every property reads "0" before the first update.
            base.InitializeSummaryReasonIfNeeded();

            InUseByOtherTimeslots = "0";
            FeasibleAmount = "0";
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // Base values are copied before the cast, which throws for any reason other than
            // VUserReasonNotEnoughDueToProjectTotal.
            base.UpdateSummaryWithReason(reason);

            VUserReasonNotEnoughDueToProjectTotal notEnoughReason = (VUserReasonNotEnoughDueToProjectTotal)reason;
            InUseByOtherTimeslots = notEnoughReason.InUseByOtherTimeslots;
            FeasibleAmount = notEnoughReason.FeasibleAmount;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }
}
