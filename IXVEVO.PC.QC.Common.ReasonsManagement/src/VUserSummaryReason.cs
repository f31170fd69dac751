/*
 * Abstract base for VUser summary reasons that holds Requested and Max as strings. Both are reset
 * to "0" on initialization and replaced from each added VUserReason, under the license reason
 * type.
 */
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public abstract class VUserSummaryReason : SummaryReason, IVUserReasonDataHolder
    {
        protected VUserSummaryReason(Delegate translator) : base(translator)
        {
        }

        [PropertyLabel("Requested")]
        public string Requested { get; set; }

        [PropertyLabel("Max")]
        public string Max { get; set; }

        public override void InitializeSummaryReasonIfNeeded()
        {
            Requested = "0";
            Max = "0";
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // The two NotEnough subclasses call this before reading their own fields. Any reason
            // that is not a VUserReason throws at this cast.
            VUserReason vUserReason = (VUserReason)reason;
            Requested = vUserReason.Requested;
            Max = vUserReason.Max;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }
}
