/*
 * Resource reason for a specific host in use; it is not static, so start and end times both come
 * from the XML.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class SpecificReasonHostInUse : SpecificReason
    {
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(SpecificSummaryReasonHostInUse);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.Resource; }
        }
        
    }
}
