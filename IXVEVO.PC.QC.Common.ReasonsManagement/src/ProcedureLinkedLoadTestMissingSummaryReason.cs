/*
 * Summary reason that always yields the LinkedLoadTestMissingReason message without labels and
 * null sub and bullet messages. It keeps no data, so added reasons do not alter it.
 */
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ProcedureLinkedLoadTestMissingSummaryReason : SummaryReason
    {
        public ProcedureLinkedLoadTestMissingSummaryReason(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get
            {
                // The empty list is passed because there are no properties to fill in.
                return new ReasonMessage(Messages.LinkedLoadTestMissingReason, new List<string>());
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
        /// This accepts every reason, and the update below discards it.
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
