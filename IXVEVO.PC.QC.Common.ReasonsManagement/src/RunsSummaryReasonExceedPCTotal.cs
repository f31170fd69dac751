/*
 * Summary reason that holds one Max value as a string. Max is reset to "0" on initialization,
 * overwritten from each added RunsReasonExceedPCTotal and shown in the main message, and the
 * summary reports the license reason type.
 */
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class RunsSummaryReasonExceedPCTotal : SummaryReason, IRunsReasonDataHolder
    {
        public RunsSummaryReasonExceedPCTotal(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("Max")]
        public string Max { get; set; }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.RunsReasonExceedPCTotalL0, new List<string> { "Max" }); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
            Max = "0";
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // Throws InvalidCastException for other reason types. With several reasons, only the
            // last Max survives.
            RunsReasonExceedPCTotal runsReason = (RunsReasonExceedPCTotal)reason;
            Max = runsReason.Max;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }
}
