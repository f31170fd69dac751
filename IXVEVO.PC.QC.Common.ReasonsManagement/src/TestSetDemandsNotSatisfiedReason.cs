/*
 * Static Resource failure for unmet test set demands; without its own Accept, it is visited
 * through FailReason's overload.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class TestSetDemandsNotSatisfiedReason : FailReason
    {
        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.Resource; }
        }

        public override Type SummaryReasonType()
        {
            return typeof(TestSetDemandsNotSatisfiedSummaryReason);
        }

        /// <summary>
        /// Explicitly false for both times, so the XML times are ignored regardless of IsStatic.
        /// </summary>
        public override bool UseStartTimeFromXML { get { return false; } }

        public override bool UseEndTimeFromXML { get { return false; } }

        public override bool IsStatic()
        {
            return true;
        }

        public override bool IsHeaderReason { get { return false; } }
    }
}
