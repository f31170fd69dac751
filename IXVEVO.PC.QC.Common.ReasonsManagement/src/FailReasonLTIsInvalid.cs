/*
 * LinkedEntity failure holding the name of a load test; it is static, so neither time is taken
 * from the XML, and it has its own summary type.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailReasonLTIsInvalid : FailReason, ILTReasonDataHolder
    {
        /// <summary>
        /// Plain stored name, read through ILTReasonDataHolder.
        /// </summary>
        public string LoadTestName
        { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonLTIsInvalid);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.LinkedEntity; }
        }

        public override bool IsStatic()
        {
            return true;
        }

        public override bool IsHeaderReason { get { return false; } }
    }
}
