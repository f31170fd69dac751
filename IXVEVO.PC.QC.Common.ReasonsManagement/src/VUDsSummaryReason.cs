/*
 * Abstract base for VUDs summary reasons. It stores Requested and Available as strings, resets
 * both to "0" on initialization, copies both from each added VUDsReason and reports the license
 * reason type.
 */
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public abstract class VUDsSummaryReason : SummaryReason, IVUDsReasonDataHolder
    {
        protected VUDsSummaryReason(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("Requested")]
        public string Requested { get; set; }

        [PropertyLabel("Available")]
        public string Available { get; set; }

        public override void InitializeSummaryReasonIfNeeded()
        {
            Requested = "0";
            Available = "0";
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // Throws for reasons that are not VUDsReason. Later reasons replace the values of
            // earlier ones.
            VUDsReason vUserReason = (VUDsReason)reason;
            Requested = vUserReason.Requested;
            Available = vUserReason.Available;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }
}
