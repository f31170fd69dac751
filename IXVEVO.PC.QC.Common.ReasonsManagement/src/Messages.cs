/*
 * Defines concrete reason classes for virtual-user, VUDs, diagnostics and linked-entity failures,
 * each a small holder whose behaviour comes from constant overrides rather than instance state.
 * Every concrete class overrides SummaryReasonType to name the summary class it is folded into, so
 * a caller can get the summary type from any instance. Where Accept is overridden, it hands the
 * instance to the visitor overload for its own concrete type, giving double dispatch. IsStatic,
 * ReasonType, IsHeaderReason, the XML time flags and CausesFailureWhenOverlapsReservation return
 * fixed values per class. The string properties keep the figures and names a reason reports as
 * text, not numbers.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
	/// <summary>
	/// Reports itself as static and is summarized as VUserSummaryReasonExceedPCTotal.
	/// </summary>
	public class VUserReasonExceedPCTotal : VUserReason
	{
        public override bool IsStatic()
        {
            return true;
        }

        public override Type SummaryReasonType()
        {
            return typeof(VUserSummaryReasonExceedPCTotal);
        }

	    public override object Accept(ReasonVisitor visitor)
	    {
	        // Inside this class, this is typed as VUserReasonExceedPCTotal, so overload resolution
	        // picks the matching Visit; the same call placed in a base class would bind to a less
	        // specific overload, or not compile.
	        return visitor.Visit(this);
	    }
	}

	/// <summary>
	/// Project-level twin of the PC-total class above: also static, with its own summary type and
	/// visitor overload.
	/// </summary>
	public class VUserReasonExceedProjectTotal : VUserReason
	{
        public override bool IsStatic()
        {
            return true;
        }

        public override Type SummaryReasonType()
        {
            return typeof(VUserSummaryReasonExceedProjectTotal);
        }

	    public override object Accept(ReasonVisitor visitor)
	    {
	        return visitor.Visit(this);
	    }
    }
   
	/// <summary>
	/// Base for VUDs reasons: one override classes all of them as License, and Requested and
	/// Available are kept as strings.
	/// </summary>
	public abstract class VUDsReason :  BaseReason, IVUDsReasonDataHolder
	{	
        
        public string Requested { get; set; }
        public string Available { get; set; }

        public override ReasonType ReasonType
        {
            get { return ReasonType.License; }
        }
	}
	
	/// <summary>
	/// Among the classes here, only this one overrides the two XML time flags, and it sets both to
	/// true.
	/// </summary>
	public class VUDSReasonExceedProjectTotal : VUDsReason
	{
        public override bool UseStartTimeFromXML
        {
            get { return true; }
        }

        public override bool UseEndTimeFromXML
        {
            get { return true; }
        }

	    public override Type SummaryReasonType()
        {
            return typeof(VUDsSummaryReasonExceedProjectTotal);
        }

	    public override object Accept(ReasonVisitor visitor)
	    {
	        return visitor.Visit(this);
	    }

        /// <summary>
        /// Overlap with a reservation does not make this reason cause a failure.
        /// </summary>
        public override bool CausesFailureWhenOverlapsReservation
        {
            get { return false; }
        }
	}

    /// <summary>
    /// Unlike VUDSReasonExceedProjectTotal, it keeps the inherited XML time flags and overrides
    /// only dispatch, summary type and the overlap flag.
    /// </summary>
    public class VUDSReasonNotEnoughDueToProjectTotal : VUDsReason
    {
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(VUDsSummaryReasonNotEnoughDueToProjectTotal);
        }

        public override bool CausesFailureWhenOverlapsReservation
        {
            get { return false; }
        }
    }

	/// <summary>
	/// Carries three text figures for a request limited by the PC-wide total: usage by this
	/// project, usage by other projects, and FeasibleAmount. IsStatic is not overridden here,
	/// unlike the two exceed-total VUser classes.
	/// </summary>
	public class VUserReasonNotEnoughDueToPCTotal : VUserReason, IVUserReasonNotEnoughDueToPCTotalDataHolder
	{
        public string InUseByThisProject { get; set; }

        public string InUseByOtherProjects { get; set; }

        public string FeasibleAmount { get; set; }

	    public override object Accept(ReasonVisitor visitor)
	    {
	        return visitor.Visit(this);
	    }


	    public override Type SummaryReasonType()
	    {
	        return typeof(VUserSummaryReasonNotEnoughDueToPCTotal);
	    }
	}
	
	/// <summary>
	/// The project-level counterpart holds only usage by other timeslots and FeasibleAmount.
	/// </summary>
	public class VUserReasonNotEnoughDueToProjectTotal : VUserReason, IVUserReasonNotEnoughDueToProjectTotalDataHolder
	{
	    public string InUseByOtherTimeslots { get; set; }

	    public string FeasibleAmount { get; set; }

	    public override object Accept(ReasonVisitor visitor)
	    {
	        return visitor.Visit(this);
	    }

        public override Type SummaryReasonType()
        {
            return typeof(VUserSummaryReasonNotEnoughDueToProjectTotal);
        }
	}

    /// <summary>
    /// Classes server and mediator diagnostics as ReasonType.General; the three subclasses below
    /// differ only in their visitor overload and summary type.
    /// </summary>
    public abstract class DiagnosticsReason : BaseReason 
    {
        public override ReasonType ReasonType
        {
            get { return ReasonType.General; }
        }
    }

    public class DiagnosticsReasonServerIsMissing : DiagnosticsReason
    {
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

	    public override Type SummaryReasonType()
	    {
	        return typeof (DiagnosticsSummaryReasonServerIsMissing);
	    }
	}

    public class DiagnosticsReasonServerWasDeleted : DiagnosticsReason 
	{
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }
      
	    public override Type SummaryReasonType()
	    {
	        return typeof (DiagnosticsSummaryReasonServerWasDeleted);
	    }
	}

    public class DiagnosticsReasonMediatorIsMissing : DiagnosticsReason
    {
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }
      

        public override Type SummaryReasonType()
        {
            return typeof(DiagnosticsSummaryReasonMediatorIsMissing);
        }
    }


    /// <summary>
    /// The six FailReason classes for processes, test sets and value sets share one shape: a single
    /// name property, ReasonType.LinkedEntity, IsStatic true and IsHeaderReason false. They differ
    /// only in dispatch and summary type.
    /// </summary>
    public class FailReasonProcessIsInvalid : FailReason, IProcessReasonDataHolder
	{
        public string ProcessName { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonProcessIsInvalid);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }

        public override bool IsStatic()
        {
            return true;
        }

        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    public class FailReasonProcessNotFound : FailReason, IProcessReasonDataHolder
	{
        public string ProcessName { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonProcessNotFound);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }

        public override bool IsStatic()
        {
            return true;
        }
        
        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    public class FailReasonTestSetIsInvalid : FailReason, ITestSetReasonDataHolder
	{
        public string TestSetName { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonTestSetIsInvalid);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }

        public override bool IsStatic()
        {
            return true;
        }
        
        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    public class FailReasonTestSetNotFound : FailReason, ITestSetReasonDataHolder
	{
        public string TestSetName { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonTestSetNotFound);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }

        public override bool IsStatic()
        {
            return true;
        }
        
        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    public class FailReasonValueSetIsInvalid : FailReason, IValueSetReasonDataHolder
	{
        public string ValueSetName { get; set; }
        
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonValueSetIsInvalid);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }

        public override bool IsStatic()
        {
            return true;
        }
        
        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    public class FailReasonValueSetNotFound : FailReason, IValueSetReasonDataHolder
    {
        public string ValueSetName { get; set; }

        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override Type SummaryReasonType()
        {
            return typeof(FailSummaryReasonValueSetNotFound);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonType.LinkedEntity; }
        }

        public override bool IsStatic()
        {
            return true;
        }

        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Classed as ReasonType.Resource rather than LinkedEntity, and records the test, testing host
    /// and test set involved. It has no Accept override of its own, so visiting it goes through
    /// whatever Accept it inherits.
    /// </summary>
    public class TestInstanceNotSatisfiedReason : FailReason, ITestInstanceNotSatisfiedReasonDataHolder
	{
        public string TestName { get; set; }

        public string TestingHost { get; set; }

        public string TestSetName { get; set; }

        public override ReasonType ReasonType
        {
            get { return ReasonType.Resource; }
        }

        public override Type SummaryReasonType()
        {
            return typeof(TestInstanceNotSatisfiedSummaryReason);
        }

        public override bool IsStatic()
        {
            return true;
        }
        
        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Stores the test's required purposes and the host's purposes side by side as strings, with
    /// the test and test set names. Like the other Resource reasons here, it is static and not a
    /// header reason.
    /// </summary>
    public class TestTypeToPurposeMismatchFailReason : FailReason, ITestTypeToPurposeMismatchFailReasonDataHolder
	{
        public string TestName { get; set; }

        public string RequiredPurposes { get; set; }

        public string HostName { get; set; }

        public string HostPurposes { get; set; }

        public string TestSetName { get; set; }

        public override ReasonType ReasonType
        {
            get { return ReasonType.Resource; }
        }

        public override Type SummaryReasonType()
        {
            return typeof(TestTypeToPurposeMismatchFailSummaryReason);
        }

        public override bool IsStatic()
        {
            return true;
        }
        
        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Identifies the invalid test set by both id and name; its ReasonType is Resource.
    /// </summary>
    public class TestSetInvalidReason : FailReason, ITestSetInvalidReasonDataHolder
	{
        public string TestSetId { get; set; }

        public string TestSetName { get; set; }

        public override ReasonType ReasonType
        {
            get { return ReasonType.Resource; }
        }

        public override Type SummaryReasonType()
        {
            return typeof(TestSetInvalidSummaryReason);
        }

        public override bool IsStatic()
        {
            return true;
        }

        public override bool IsHeaderReason
        {
            get { return false; }
        }
    }
}
