/*
 * Summary reason for unmet procedure demands. It has one fixed main message with no labels, null
 * sub and bullet messages and no state, so it shows the same text however many reasons are added.
 */
using System;
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ProcedureDemandsNotSatisfiedSummaryReason : SummaryReason
    {
        public ProcedureDemandsNotSatisfiedSummaryReason(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get
            {
                // The empty label list means the message asks for no property values.
                return new ReasonMessage(Messages.ProcessDemandsNotSatisfiedReason, new List<string>());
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
        /// The type check, initialization and update all do nothing for this reason.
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
