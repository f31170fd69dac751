/*
 * Summary reason for unmet test set demands. It has a fixed, label-free main message, null sub and
 * bullet messages and no stored data.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class TestSetDemandsNotSatisfiedSummaryReason : SummaryReason
    {
        public TestSetDemandsNotSatisfiedSummaryReason(Delegate translator) : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            // The empty list means no property values are looked up for this message.
            get { return new ReasonMessage(Messages.TestSetDemandsNotSatisfiedReason, new List<string>()); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        /// <summary>
        /// Every added reason is accepted and then ignored, so the summary reads the same after one
        /// reason or many.
        /// </summary>
        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
        }
    }
}
