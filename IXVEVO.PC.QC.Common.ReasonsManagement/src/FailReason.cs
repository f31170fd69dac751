/*
 * General failure reason flagged as a header; its subclasses refine the type and summary. Two
 * settable flags record whether the failure is resource related or license related.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailReason : BaseReason
    {
         
        #region Properties
        public bool IsResourceRelated { get; set; }
        public bool IsLicenseRelated { get; set; }
        #endregion

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReason);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.General; }
        }

        public override bool IsHeaderReason { get { return true; } }
    }
}
