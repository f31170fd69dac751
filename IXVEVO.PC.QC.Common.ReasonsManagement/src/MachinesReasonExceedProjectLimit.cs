// ReSharper disable once CheckNamespace

using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{

    public class MachinesReasonExceedProjectLimit : MachinesReason
    {
        /// <summary>
        /// Static like the pool-total variant, so both times are ignored; visitors reach it through
        /// MachinesReason's Accept.
        /// </summary>
        public override bool IsStatic()
        {
            return true;
        }

        public override Type SummaryReasonType()
        {
            return typeof(MachinesSummaryReasonExceedProjectLimit);
        }

    }
}
