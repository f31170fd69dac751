/*
 * Summary reason for a missing mediator. It shows one fixed main message and empty sub and bullet
 * messages, keeps no data from added reasons, and reports warning level through
 * DiagnosticsSummaryReason.
 */
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class DiagnosticsSummaryReasonMediatorIsMissing : DiagnosticsSummaryReason
    {
        public DiagnosticsSummaryReasonMediatorIsMissing(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.DiagReasonMediatorMissing); }
        }

        public override ReasonMessage SubMessage
        {
            // The sub and bullet messages are empty-text instances with no labels, not null, and
            // each read builds a fresh one.
            get { return new ReasonMessage(string.Empty, new List<string>(), null, false, true); }
        }

        public override ReasonMessage BulletMessages
        {
            get { return new ReasonMessage(string.Empty, new List<string>(), null, false, true); }
        }

        /// <summary>
        /// Any reason type is accepted and the update below ignores it, so adding reasons never
        /// changes this summary.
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
