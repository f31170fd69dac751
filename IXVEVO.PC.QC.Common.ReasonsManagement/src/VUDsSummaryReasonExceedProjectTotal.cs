/*
 * VUDs summary reason whose main message shows the Requested and Available values kept by
 * VUDsSummaryReason. Its sub and bullet messages are null.
 */
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class VUDsSummaryReasonExceedProjectTotal : VUDsSummaryReason
    {
        public VUDsSummaryReasonExceedProjectTotal(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            // Both labels name base properties, which hold "0" until the first update.
            get { return new ReasonMessage(Messages.VUDSReasonExceedProjectTotalL0, new List<string> { "Requested", "Available" }); }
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
        /// There is no type check here, so a wrong reason type fails at the cast in the base update
        /// instead.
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
