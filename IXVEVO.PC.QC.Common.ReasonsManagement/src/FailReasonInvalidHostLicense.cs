/*
 * Failure for an invalid host license: a static License reason that is not a header and calls
 * Visit with its own static type.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailReasonInvalidHostLicense : FailReason
    {        

        #region Overriden methods
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonInvalidHostLicense);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.License; }
        }

        /// <summary>
        /// Because the reason is static, both inherited time flags become false, so no start or end
        /// time is read from the XML.
        /// </summary>
        public override bool IsStatic()
        {
            return true;
        }

        public override bool IsHeaderReason { get { return false; } }
        #endregion Overriden methods
    }
}
