/*
 * Abstract base that gives every diagnostics summary reason warning level, leaving messages and
 * reason handling to subclasses.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public abstract class DiagnosticsSummaryReason : SummaryReason
    {
        protected DiagnosticsSummaryReason(Delegate translator) : base(translator)
        {
        }

        public override ErrorLevel GetErrorLevel()
        {
            return ErrorLevel.Warning;
        }
    }
}
