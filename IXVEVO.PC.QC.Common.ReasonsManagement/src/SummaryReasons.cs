/*
 * Defines summary reasons, each of which folds one or more detailed reasons into a single record
 * and describes how to render it. UpdateSummaryWithReason casts the incoming reason to one
 * concrete type and either copies its text figures or adds them to running totals. The adding
 * updates depend on InitializeSummaryReasonIfNeeded having first set those counts to "0".
 * MainMessage, SubMessage and BulletMessages each build a ReasonMessage from a resource string and
 * a list of property names, and each name in those lists matches a PropertyLabel on the same
 * class. Counts stay as strings and are combined through SumNumbersReturnString, which also does
 * subtraction when a minus sign is prefixed to a value.
 */
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    /// <summary>
    /// Attaches a label string to a property; AttributeUsage limits it to properties.
    /// GetPropertyLabel returns the constructor argument unchanged, null included.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyLabelAttribute : Attribute
    {
        private readonly string _propertyLabel;

        public PropertyLabelAttribute(string name)
        {
            _propertyLabel = name;
        }

        public string GetPropertyLabel()
        {
            return _propertyLabel;
        }
    }

    /// <summary>
    /// Summarizes a controller that could not be allocated, using five pool counts.
    /// UpdateSummaryWithReason overwrites every count with the values from the latest
    /// ControllerReasonCouldNotBeAllocated, so after several reasons the summary shows the last
    /// one's figures, not their sum.
    /// </summary>
    public class ControllerSummaryReasonCouldNotBeAllocated : SummaryReason,  IAutomatchReasonDataHolder
	{
        public ControllerSummaryReasonCouldNotBeAllocated(Delegate translator)
            : base(translator)
        {
        }
        
        [PropertyLabel("NonOperational")]
        public string NonOperational { get; set; }

        [PropertyLabel("NotAvailable")]
        public string NotAvailable { get; set; }

        [PropertyLabel("InUseByThisProject")]
        public string InUseByThisProject { get; set; }

        [PropertyLabel("InUseByOtherProjects")]
        public string InUseByOtherProjects { get; set; }

        [PropertyLabel("InUseByThisTimeslot")]
        public string InUseByThisTimeslot { get; set; }


        /// <summary>
        /// Computed on every read, never stored: the five counts are passed to
        /// SumNumbersReturnString, so 1, 2, 0, 3 and 4 give 10. It has a label but no setter, so it
        /// can appear in the SubMessage placeholder list without being kept in step by hand.
        /// </summary>
        [PropertyLabel("TotalInPoolForDemandTypeAndFilter")]
        public string TotalInPoolForDemandTypeAndFilter
        {
            get
            {
                return SumNumbersReturnString(new[] { NonOperational, NotAvailable, InUseByThisProject, InUseByOtherProjects, InUseByThisTimeslot });
            }
        }

        /// <summary>
        /// MainMessage names no properties and passes no delegate; SubMessage and BulletMessages
        /// reuse the automatch resources that the allocation summaries below also use.
        /// </summary>
        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.ControllerReasonCouldNotBeAllocatedL0, null, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return new ReasonMessage(Messages.AutomatchReasonCouldNotBeAllocatedL1P, new List<string>() { "TotalInPoolForDemandTypeAndFilter" }, null, false, true); }
        }

        public override ReasonMessage BulletMessages
        {
            get { return new ReasonMessage(Messages.AutomatchReasonCouldNotBeAllocatedL2, new List<string>() { "NonOperational", "NotAvailable", "InUseByThisProject", "InUseByOtherProjects", "InUseByThisTimeslot" }, null, true, false); }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        /// <summary>
        /// Sets all five counts to "0", so TotalInPoolForDemandTypeAndFilter has defined inputs
        /// before any reason is applied.
        /// </summary>
        public override void InitializeSummaryReasonIfNeeded()
        {
            NonOperational = "0";
            NotAvailable = "0";
            InUseByThisProject = "0";
            InUseByOtherProjects = "0";
            InUseByThisTimeslot = "0";
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // This is a hard cast: passing any other reason type throws InvalidCastException, and
            // this class's AssertAddedReasonTypeIsCorrect is empty.
            var r = (ControllerReasonCouldNotBeAllocated)reason;

            NonOperational = r.NonOperational;
            NotAvailable = r.NotAvailable;
            InUseByThisProject = r.InUseByThisProject;
            InUseByOtherProjects = r.InUseByOtherProjects;
            InUseByThisTimeslot = r.InUseByThisTimeslot;
        }
	}

    /// <summary>
    /// Reuses the parent's counts, initialization and update. Only MainMessage changes, to the
    /// Plus-LG resource; SubMessage and BulletMessages return the same values as the parent's.
    /// </summary>
    public class ControllerPlusLGSummaryReasonCouldNotBeAllocated : ControllerSummaryReasonCouldNotBeAllocated
	{
        public ControllerPlusLGSummaryReasonCouldNotBeAllocated(Delegate translator)
            : base(translator)
        {
        }
	    public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.ControllerReasonCouldNotBeAllocatedPlusLGL0, null, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return new ReasonMessage(Messages.AutomatchReasonCouldNotBeAllocatedL1P, new List<string>() { "TotalInPoolForDemandTypeAndFilter" }, null, false, true); }
        }

        public override ReasonMessage BulletMessages
        {
            get { return new ReasonMessage(Messages.AutomatchReasonCouldNotBeAllocatedL2, new List<string>() { "NonOperational", "NotAvailable", "InUseByThisProject", "InUseByOtherProjects", "InUseByThisTimeslot" }, null, true, false); }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }
    }

	/// <summary>
	/// Summarizes automatch allocations that fell short. Requested, FeasibleAmount and the
	/// not-feasible total build up across reasons, while filter, purpose, pool counts and
	/// TotalRequestedForDemandTypeAndFilter come from the most recent reason.
	/// </summary>
	public class AllocationAutomatchSummaryReasonCouldNotBeAllocated : SummaryReason,  IAutomatchReasonDataHolder
	{
        public AllocationAutomatchSummaryReasonCouldNotBeAllocated(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("Requested")]
        public string Requested { get; set; }

        [PropertyLabel("FeasibleAmount")]
        public string FeasibleAmount { get; set; }

        [PropertyLabel("Filter")]
        public string Filter { get; set; }

        [PropertyLabel("Purpose")]
        public string Purpose { get; set; }

        [PropertyLabel("NonOperational")]
        public string NonOperational { get; set; }

        [PropertyLabel("NotAvailable")]
        public string NotAvailable { get; set; }

        [PropertyLabel("InUseByThisProject")]
        public string InUseByThisProject { get; set; }

        [PropertyLabel("InUseByOtherProjects")]
        public string InUseByOtherProjects { get; set; }

        [PropertyLabel("InUseByThisTimeslot")]
        public string InUseByThisTimeslot { get; set; }


        [PropertyLabel("TotalRequestedForDemandTypeAndFilter")]
        public string TotalRequestedForDemandTypeAndFilter { get; set; }

        [PropertyLabel("TotalNotFeasibleForDemandTypeAndFilter")]
        public string TotalNotFeasibleForDemandTypeAndFilter { get; set; }

        /// <summary>
        /// Derived as requested minus not feasible, by summing the requested total with the
        /// not-feasible total after prefixing that total with "-". With 9 requested and 2 not
        /// feasible, the sum is 9 + -2 = 7.
        /// </summary>
        [PropertyLabel("TotalFeasibleAmountForDemandTypeAndFilter")]
        public string TotalFeasibleAmountForDemandTypeAndFilter
        {
            get
            {
                return SumNumbersReturnString(new[] { TotalRequestedForDemandTypeAndFilter, "-" + TotalNotFeasibleForDemandTypeAndFilter });
            }

        }

        [PropertyLabel("TotalInPoolForDemandTypeAndFilter")]
        public string TotalInPoolForDemandTypeAndFilter
        {
            get
            {
                return SumNumbersReturnString(new[] { NonOperational, NotAvailable, InUseByThisProject, InUseByOtherProjects, InUseByThisTimeslot });
            }
        }

        /// <summary>
        /// Lists four property names for the main message and passes
        /// MdGetLogicalRepresentationForPhysicalFilter to every message of this class, where the
        /// controller summaries pass null.
        /// </summary>
        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.AllocationAutomatchReasonCouldNotBeAllocatedL0P, new List<string>() { "TotalRequestedForDemandTypeAndFilter", "Purpose", "Filter", "TotalFeasibleAmountForDemandTypeAndFilter" }, MdGetLogicalRepresentationForPhysicalFilter, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return new ReasonMessage(Messages.AutomatchReasonCouldNotBeAllocatedL1P, new List<string>() { "TotalInPoolForDemandTypeAndFilter" }, MdGetLogicalRepresentationForPhysicalFilter, false, true); }
        }

        public override ReasonMessage BulletMessages
        {
            get { return new ReasonMessage(Messages.AutomatchReasonCouldNotBeAllocatedL2, new List<string>() { "NonOperational", "NotAvailable", "InUseByThisProject", "InUseByOtherProjects", "InUseByThisTimeslot" }, MdGetLogicalRepresentationForPhysicalFilter, true, false); }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
            if ((reason as AllocationReasonAutomatch) == null)
                return;

            //  We don't assert for initialized flag, because we might get old allocation with new license.
            if (Initialized == false)
                return;
        }

        /// <summary>
        /// Every field starts as "0", including Filter and Purpose. Requested, FeasibleAmount and
        /// TotalNotFeasibleForDemandTypeAndFilter need this, because UpdateSummaryWithReason adds
        /// to their current values.
        /// </summary>
        public override void InitializeSummaryReasonIfNeeded()
        {
            Requested = "0";
            Filter = "0";
            FeasibleAmount = "0";
            Purpose = "0";
            NonOperational = "0";
            NotAvailable = "0";
            InUseByThisProject = "0";
            InUseByOtherProjects = "0";
            InUseByThisTimeslot = "0";
            TotalRequestedForDemandTypeAndFilter = "0";
            TotalNotFeasibleForDemandTypeAndFilter = "0";
        }
        
        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            // Hard cast to AllocationReasonAutomatch; any other reason type throws here.
            var r = (AllocationReasonAutomatch)reason;
            // Requested and FeasibleAmount add the new reason's figures to the running totals:
            // "0", then a reason with 5, then one with 4, gives 9.
            Requested = SumNumbersReturnString(new[] { Requested, r.Requested });
            // Filter and Purpose are replaced, not combined, so the summary keeps the last
            // reason's values.
            Filter = r.Filter;
            Purpose = r.Purpose;
            FeasibleAmount = SumNumbersReturnString(new[] { FeasibleAmount, r.FeasibleAmount });
            NonOperational = r.NonOperational;
            NotAvailable = r.NotAvailable;
            InUseByThisProject = r.InUseByThisProject;
            InUseByOtherProjects = r.InUseByOtherProjects;
            InUseByThisTimeslot = r.InUseByThisTimeslot;
            // Taken from the latest reason as it is, unlike the not-feasible total on the next
            // line.
            TotalRequestedForDemandTypeAndFilter = r.TotalRequestedForDemandTypeAndFilter;
            // Adds this reason's shortfall, Requested minus FeasibleAmount, to the running
            // not-feasible total. Starting from "0", a reason with 5 requested and 3 feasible adds
            // 2, and one with 4 and 4 adds 0, leaving 2.
            TotalNotFeasibleForDemandTypeAndFilter = SumNumbersReturnString(new[] { TotalNotFeasibleForDemandTypeAndFilter, SumNumbersReturnString(new[] { r.Requested, "-" + r.FeasibleAmount }) });
        }
        
        
    }

    /// <summary>
    /// Inherits the automatch data and update logic. Its MainMessage uses the LG resource and
    /// leaves Purpose out of the placeholder list, and its AssertAddedReasonTypeIsCorrect tests
    /// against AllocationReasonAutomatchPerformanceTest instead.
    /// </summary>
    public class AllocationAutomatchLGSummaryReasonCouldNotBeAllocated : AllocationAutomatchSummaryReasonCouldNotBeAllocated
	{
        public AllocationAutomatchLGSummaryReasonCouldNotBeAllocated(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.LGReasonCouldNotBeAllocatedL0P, new List<string>() { "TotalRequestedForDemandTypeAndFilter", "Filter", "TotalFeasibleAmountForDemandTypeAndFilter" }, MdGetLogicalRepresentationForPhysicalFilter, false, false); }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
            if ((reason as AllocationReasonAutomatchPerformanceTest) == null)
                return;

            //  We don't assert for initialized flag, because we might get old allocation with new license.
            if (Initialized == false)
                return;
        }
	}

    /// <summary>
    /// Base for failure summaries whose messages are null and whose methods do nothing. Here only
    /// FailSummaryReasonExpiredHostLicense derives from it; the other failure summaries extend
    /// SummaryReason directly, with the same shape.
    /// </summary>
    public class FailSummaryReason : SummaryReason
    {
        public FailSummaryReason(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return null; }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
        }
    }

	/// <summary>
	/// Supplies only a MainMessage with no placeholders and reports ReasonType.License; its other
	/// overrides repeat the base's null returns and empty methods.
	/// </summary>
	public class FailSummaryReasonExpiredHostLicense : FailSummaryReason
	{
        public FailSummaryReasonExpiredHostLicense(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.FailReasonExpiredHostLicenseL0, null, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }

    /// <summary>
    /// The expired and invalid PC and host license summaries carry no data: they differ only in the
    /// resource string behind MainMessage, and all of them report ReasonType.License.
    /// </summary>
    public class FailSummaryReasonExpiredPCLicense : SummaryReason
    {
        public FailSummaryReasonExpiredPCLicense(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.FailReasonExpiredPCLicenseL0, null, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }

    public class FailSummaryReasonInvalidHostLicense : SummaryReason
    {
        public FailSummaryReasonInvalidHostLicense(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.FailReasonInvalidHostLicenseL0, null, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }

    public class FailSummaryReasonInvalidPCLicense : SummaryReason
    {
        public FailSummaryReasonInvalidPCLicense(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.FailReasonInvalidPCLicenseL0, null, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }

    /// <summary>
    /// Keeps the load test instance name from the last FailReasonLTINotFound it receives, and that
    /// name fills the single placeholder of MainMessage. Initialization does nothing, so the name
    /// stays null until the first update.
    /// </summary>
    public class FailSummaryReasonLTINotFound : SummaryReason, ILTIReasonDataHolder
    {
        public FailSummaryReasonLTINotFound(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("LoadTestInstanceName")]
        public string LoadTestInstanceName { get; set; }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.FailReasonLTINotFoundL0, new List<string>() { "LoadTestInstanceName" }, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            var r = (FailReasonLTINotFound)reason;
            LoadTestInstanceName = r.LoadTestInstanceName;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }
    }

    /// <summary>
    /// Follows the same pattern for an invalid load test, copying LoadTestName from
    /// FailReasonLTIsInvalid; any other reason type throws on the cast.
    /// </summary>
    public class FailSummaryReasonLTIsInvalid : SummaryReason, ILTReasonDataHolder
    {
        public FailSummaryReasonLTIsInvalid(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("LoadTestName")]
        public string LoadTestName { get; set; }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.FailReasonLTIsInvalidL0, new List<string>() { "LoadTestName" }, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }

        public override void InitializeSummaryReasonIfNeeded()
        {
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            var r = (FailReasonLTIsInvalid)reason;
            LoadTestName = r.LoadTestName;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }
    }

    /// <summary>
    /// Shared base for the machine limit summaries. It holds Requested and Max, sets both to "0" on
    /// initialization and overwrites them, without summing, from each MachinesReason. It is classed
    /// as License, and subclasses choose only the message resource.
    /// </summary>
    public abstract class MachinesSummaryReason : SummaryReason, IMachinesReasonDataHolder
    {
        protected MachinesSummaryReason(Delegate translator)
            : base(translator)
        {
        }

        [PropertyLabel("Requested")]
        public string Requested { get; set; }

        [PropertyLabel("Max")]
        public string Max { get; set; }

        public override void InitializeSummaryReasonIfNeeded()
        {
            Requested = "0";
            Max = "0";
        }

        public override void UpdateSummaryWithReason(BaseReason reason)
        {
            var r = (MachinesReason)reason;
            Requested = r.Requested;
            Max = r.Max;
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
    }

    public class MachinesSummaryReasonExceedPoolTotal : MachinesSummaryReason
    {
        public MachinesSummaryReasonExceedPoolTotal(Delegate translator)
            : base(translator)
        {
        }

        /// <summary>
        /// Both machine summaries put Requested and Max into their main message; only the resource
        /// string differs between pool total and project limit.
        /// </summary>
        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.MachinesReasonExceedPoolTotalL0, new List<string>() { "Requested", "Max" }, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }
    }

    public class MachinesSummaryReasonExceedProjectLimit : MachinesSummaryReason
    {
        public MachinesSummaryReasonExceedProjectLimit(Delegate translator)
            : base(translator)
        {
        }

        public override ReasonMessage MainMessage
        {
            get { return new ReasonMessage(Messages.MachinesReasonExceedProjectLimitL0, new List<string>() { "Requested", "Max" }, null, false, false); }
        }

        public override ReasonMessage SubMessage
        {
            get { return null; }
        }

        public override ReasonMessage BulletMessages
        {
            get { return null; }
        }

        public override void AssertAddedReasonTypeIsCorrect(BaseReason reason)
        {
        }
    }
}
