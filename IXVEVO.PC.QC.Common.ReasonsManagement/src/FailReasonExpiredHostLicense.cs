/*
 * Failure for an expired host license, typed as License so that
 * CausesFailureWhenOverlapsReservation is true, and not a header.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class FailReasonExpiredHostLicense : FailReason
    {        

        #region Overriden methods
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }
        /// <summary>
        /// Takes only the start time from the XML; the end time is not read from it, whatever
        /// IsStatic returns.
        /// </summary>
        public override bool UseStartTimeFromXML {get {return true;}}
        public override bool UseEndTimeFromXML {get {return false;}}

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonExpiredHostLicense);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.License; }
        }

        public override bool IsHeaderReason { get { return false; } }
        #endregion Overriden methods
    }
}
