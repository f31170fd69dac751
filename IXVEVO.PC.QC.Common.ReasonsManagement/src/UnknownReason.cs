/*
 * Reason whose cause is unknown: Unknown validity like NullReason, General type, a null summary
 * type, and Visit called with its own static type.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class UnknownReason : BaseReason
    {
        public override Validity Validity()
        {
            return ReasonsManagement.Validity.Unknown;
        }

        public override Type SummaryReasonType()
        {
            return null;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.General; }
        }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }
    }
}
