/*
 * Summary reason for hosts in use, built on SpecificSummaryReason. The base gathers the hosts, and
 * this class supplies a main message labelled HostsAsString, with null sub and bullet messages.
 */
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;
using System.Collections.Generic;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class SpecificSummaryReasonHostInUse : SpecificSummaryReason
    {
        public SpecificSummaryReasonHostInUse(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            // The label points at the base HostsAsString property, which is recomputed from Hosts
            // whenever it is read.
            get { return new ReasonMessage(Messages.SpecificReasonHostInUseL0, new List<string> { "HostsAsString" }); }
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
    }
}
