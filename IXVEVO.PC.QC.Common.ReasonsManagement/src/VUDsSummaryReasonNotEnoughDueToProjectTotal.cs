/*
 * VUDs summary reason that reuses the Requested and Available values from VUDsSummaryReason in its
 * main message and has no sub or bullet message.
 */
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class VUDsSummaryReasonNotEnoughDueToProjectTotal : VUDsSummaryReason
    {
        public VUDsSummaryReasonNotEnoughDueToProjectTotal(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            // The label values come from the latest VUDsReason copied by the base update, or "0"
            // after initialization.
            get { return new ReasonMessage(Messages.VUDSReasonNotEnoughDueToProjectTotalL0, new List<string> { "Requested", "Available" }); }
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
        /// Left empty, so reason types are enforced only by the cast in the base update.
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
