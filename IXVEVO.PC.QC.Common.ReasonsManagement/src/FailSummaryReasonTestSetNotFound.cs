/*
 * Summary reason that stores the TestSetName of each added FailReasonTestSetNotFound, replacing
 * the previous one, and puts it into its main message. It has no sub or bullet message and is
 * tagged as a linked-entity reason.
 */
using System.Collections.Generic;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailSummaryReasonTestSetNotFound : SummaryReason, ITestSetReasonDataHolder
    {
        public FailSummaryReasonTestSetNotFound(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("TestSetName")]
        public string TestSetName { get; set; }

        public override ReasonMessage MainMessage
        {
            // The label list holds TestSetName, the PropertyLabel of the property above.
            get { return new ReasonMessage(Messages.FailReasonTestSetNotFoundL0, new List<string> { "TestSetName" }); }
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
            // Throws InvalidCastException for any reason that is not FailReasonTestSetNotFound.
            // The last reason added sets the shown name.
            var asset = (FailReasonTestSetNotFound) reason;
            TestSetName = asset.TestSetName;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }
    }
}
