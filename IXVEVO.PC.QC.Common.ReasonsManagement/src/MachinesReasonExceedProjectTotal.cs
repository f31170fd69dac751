/*
 * Machine-count reason that also records usage by other timeslots; it is not static, so both times
 * come from the XML.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class MachinesReasonExceedProjectTotal : MachinesReason
    {
        public string InUseByOtherTimeslots { get; set; }

        public override Type SummaryReasonType()
        {
            return typeof(MachinesSummaryReasonExceedProjectTotal);
        }
    }
}
