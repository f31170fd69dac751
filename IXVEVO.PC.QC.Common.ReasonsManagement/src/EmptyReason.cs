/*
 * Reason with nothing to report: it counts as Valid rather than the base Invalid, belongs to the
 * General type and returns null as its summary type.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class EmptyReason : BaseReason
    {
        public override Validity Validity()
        {
            return ReasonsManagement.Validity.Valid;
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
