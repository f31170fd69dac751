/*
 * Summary reason that copies ValueSetName from each added FailReasonValueSetNotFound into its one
 * message, with null sub and bullet messages and the linked-entity reason type.
 */
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailSummaryReasonValueSetNotFound : SummaryReason, IValueSetReasonDataHolder
    {
        public FailSummaryReasonValueSetNotFound(Delegate translator) : base(translator)
        {
        }

        [PropertyLabel("ValueSetName")]
        public string ValueSetName { get; set; }

        public override ReasonMessage MainMessage
        {
            // Its one label, ValueSetName, is the PropertyLabel of the property above.
            get { return new ReasonMessage(Messages.FailReasonValueSetNotFoundL0, new List<string> { "ValueSetName" }); }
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
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // The cast throws for any reason of another type. A later reason overwrites the name
            // set by an earlier one.
            var asset = (FailReasonValueSetNotFound) reason;
            ValueSetName = asset.ValueSetName;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }
    }
}
