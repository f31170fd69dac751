/*
 * Failure for a load test instance that is not found, holding its name; it is typed LinkedEntity,
 * static and not a header, so its time flags are false.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailReasonLTINotFound : FailReason, ILTIReasonDataHolder
    {
        /// <summary>
        /// Name of the instance, exposed through ILTIReasonDataHolder.
        /// </summary>
        public string LoadTestInstanceName
        { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonLTINotFound);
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
