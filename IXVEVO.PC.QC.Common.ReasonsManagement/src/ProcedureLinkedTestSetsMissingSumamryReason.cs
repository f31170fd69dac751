/*
 * Summary reason that shows the fixed LinkedTestSetsOrPerformanceTestMissingReason text with no
 * labels and null sub and bullet messages. It has no fields, so adding reasons leaves it as it
 * was.
 */
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ProcedureLinkedTestSetsMissingSumamryReason : SummaryReason
    {
        public ProcedureLinkedTestSetsMissingSumamryReason(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get
            {
                // No label names are given, because the class exposes no properties for the
                // message.
                return new ReasonMessage(Messages.LinkedTestSetsOrPerformanceTestMissingReason, new List<string>());
            }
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
        /// The check, reset and update are all empty, so any reason type passes through without
        /// effect.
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
