/*
 * Reason standing for no reason at all: Unknown validity, General type and a null summary type,
 * dispatched through Visit with its own static type.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class NullReason : BaseReason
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
