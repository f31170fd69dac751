/*
 * Failure for an expired PC license; the License type makes CausesFailureWhenOverlapsReservation
 * true, and the header flag inherited from FailReason is switched off.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailReasonExpiredPCLicense : FailReason
    {        

        #region Overriden methods
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Start time comes from the XML but end time does not, overriding the IsStatic-based
        /// default.
        /// </summary>
        public override bool UseStartTimeFromXML { get { return true; } }
        public override bool UseEndTimeFromXML { get { return false; } }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonExpiredPCLicense);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.License; }
        }

        public override bool IsHeaderReason { get { return false; } }
        #endregion Overriden methods
    }
}
