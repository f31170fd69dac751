/*
 * Failure for a procedure missing its linked load test, typed LinkedEntity, unlike the
 * invalid-load-test reason, which is Resource; it is static and not a header.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ProcedureLinkedLoadTestMissingReason : FailReason
    {
        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.LinkedEntity; }
        }

        public override Type SummaryReasonType()
        {
            return typeof(ProcedureLinkedLoadTestMissingSummaryReason);
        }

        /// <summary>
        /// Explicitly false for both times, independent of IsStatic.
        /// </summary>
        public override bool UseStartTimeFromXML { get { return false; } }

        public override bool UseEndTimeFromXML { get { return false; } }

        public override bool IsStatic()
        {
            return true;
        }

        public override bool IsHeaderReason { get { return false; } }
    }

}
