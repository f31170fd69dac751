/*
 * Automatch allocation reason summarised under the LG summary type; visitors reach it through the
 * parent's Accept.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class AllocationReasonAutomatchPerformanceTest : AllocationReasonAutomatch
    {
        public override Type SummaryReasonType()
        {
            return typeof(AllocationAutomatchLGSummaryReasonCouldNotBeAllocated);
        }
    }
}
