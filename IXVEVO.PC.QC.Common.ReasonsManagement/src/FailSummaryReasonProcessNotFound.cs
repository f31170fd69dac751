/*
 * Summary reason that copies ProcessName from each added FailReasonProcessNotFound and names it in
 * its only message. Its sub and bullet messages are null, and it reports the linked-entity reason
 * type.
 */
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailSummaryReasonProcessNotFound : SummaryReason, IProcessReasonDataHolder
    {
        public FailSummaryReasonProcessNotFound(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("ProcessName")]
        public string ProcessName { get; set; }

        public override ReasonMessage MainMessage
        {
            // The single label ProcessName is the PropertyLabel of the property above.
            get { return new ReasonMessage(Messages.FailReasonProcessNotFoundL0, new List<string> { "ProcessName" }); }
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
            // A reason of another type makes this cast throw. With several reasons, only the last
            // ProcessName is kept.
            var asset = (FailReasonProcessNotFound) reason;
            ProcessName = asset.ProcessName;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }
    }
}
