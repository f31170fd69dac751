/*
 * Resource-typed failure for a procedure whose linked load test is invalid; it is static and not a
 * header, and it is visited as a FailReason because Accept is not overridden.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class ProcedureLinkedLoadTestInvalidReason : FailReason
    {
        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.Resource; }
        }

        public override Type SummaryReasonType()
        {
            return typeof(ProcedureLinkedLoadTestInvalidSummaryReason);
        }

        /// <summary>
        /// Set to false directly rather than derived from IsStatic.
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
