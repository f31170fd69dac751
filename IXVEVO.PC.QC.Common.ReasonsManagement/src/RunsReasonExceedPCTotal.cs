/*
 * Run-count reason over the PC total; it overrides Accept so that Visit is chosen for this class's
 * static type.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class RunsReasonExceedPCTotal : RunsReason
    {
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(RunsSummaryReasonExceedPCTotal);
        }
    }
}
