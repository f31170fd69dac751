/*
 * Static Resource reason for a failed specific host: no times are read from the XML, and the
 * filter stays DefaultFilter from the base.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class SpecificReasonHostFailure : SpecificReason
    {
        public override bool IsStatic()
        {
            return true;
        }

        public override Type SummaryReasonType()
        {
            return typeof(SpecificSummaryReasonHostFailure);
        }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.Resource; }
        }
    }
}
