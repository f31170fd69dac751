using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System.Collections.Generic;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    /// <summary>
    /// VUser summary reason whose main message pairs the Requested and Max values kept by
    /// VUserSummaryReason. Its sub and bullet messages are null.
    /// </summary>
    public class VUserSummaryReasonExceedPCTotal : VUserSummaryReason
    {
        public VUserSummaryReasonExceedPCTotal(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            // Both labels name base properties, which are "0" after initialization and set by each
            // update.
            get { return new ReasonMessage(Messages.VUserReasonExceedPCTotalL0, new List<string> { "Requested", "Max" }); }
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
        /// This is empty, so only the cast in the base update rejects reasons that are not
        /// VUserReason.
        /// </summary>
        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }
}
