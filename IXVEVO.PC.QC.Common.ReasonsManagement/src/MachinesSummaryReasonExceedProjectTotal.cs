/*
 * Summary reason for a machine request over the project total. It builds on MachinesSummaryReason,
 * adds the count already held by other timeslots, and derives a combined total that the main
 * message sets against Max, while the bullet message breaks that total into its two parts.
 */
using IXVEVO.PC.QC.Common.ReasonsManagement;
using System.Collections.Generic;
using IXVEVO.PC.QC.PCM.Common.Infrastructure.Logging.ReasonsHandling;
using System;
using IXVEVO.PC.QC.Common.ReasonsManagement.BaseReasons;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    /// <summary>
    /// Summary for machines over the project total. Requested and Max come from
    /// MachinesSummaryReason; this class adds the machines already held by
    /// other timeslots.
    /// </summary>
    public class MachinesSummaryReasonExceedProjectTotal : MachinesSummaryReason
    {
        public MachinesSummaryReasonExceedProjectTotal(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("InUseByOtherTimeslots")]
        public string InUseByOtherTimeslots { get; set; }

        [PropertyLabel("TotalRequested")]
        public string TotalRequested
        {
            // Computed on every read by the base helper SumNumbersReturnString from Requested and
            // InUseByOtherTimeslots, both held as strings. Nothing is cached.
            get { return SumNumbersReturnString(Requested, InUseByOtherTimeslots); }
        } 

        public override ReasonMessage MainMessage
        {
            get
            {
                return new ReasonMessage(Messages.MachinesReasonExceedProjectTotalL0, new List<string> { "TotalRequested", "Max" });
            }
        }

        public override ReasonMessage SubMessage
        {
            get
            {
                return null;
            }
        }

        public override ReasonMessage BulletMessages
        {
            get
            {
                return new ReasonMessage(Messages.MachinesReasonExceedProjectTotalL2, new List<string> { "Requested", "InUseByOtherTimeslots" }, null, true);
            }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // The base update runs first, then the cast, which throws for any reason other than
            // MachinesReasonExceedProjectTotal.
            base.UpdateSummaryWithReason(reason);

            MachinesReasonExceedProjectTotal machineReasons = (MachinesReasonExceedProjectTotal)reason;
            
            InUseByOtherTimeslots = machineReasons.InUseByOtherTimeslots;

        }

        public override void InitializeSummaryReasonIfNeeded()
        {
            // Gives InUseByOtherTimeslots a "0" starting value, so TotalRequested has a numeric
            // string for it before the first update.
            InUseByOtherTimeslots = "0";
        }               
    }
}
