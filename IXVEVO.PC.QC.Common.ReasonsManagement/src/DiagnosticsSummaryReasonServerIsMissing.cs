/*
 * Summary reason whose main message is the fixed DiagReasonServerNotDefined text, paired with
 * empty sub and bullet messages. It holds no state and inherits warning level.
 */
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class DiagnosticsSummaryReasonServerIsMissing : DiagnosticsSummaryReason
    {
        public DiagnosticsSummaryReasonServerIsMissing(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.DiagReasonServerNotDefined); }
        }

        public override ReasonMessage SubMessage
        {
            // An empty message built with a true final argument. What that flag does is defined
            // inside ReasonMessage.
            get { return new ReasonMessage(string.Empty, new List<string>(), null, false, true); }
        }

        public override ReasonMessage BulletMessages
        {
            // Built the same way as SubMessage, as a new empty instance on each read.
            get { return new ReasonMessage(string.Empty, new List<string>(), null, false, true); }
        }

        /// <summary>
        /// There is no type check and no update, so added reasons of any type or count leave this
        /// summary unchanged.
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
