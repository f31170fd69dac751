/*
 * Declares the abstract visitor through which code outside the reason classes handles each
 * concrete reason kind. A subclass implements one Visit per kind and returns its result as an
 * object, so each visitor can produce a value of whatever type it needs.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    /// <summary>
    /// Visitor over the concrete reasons: BaseReason.Accept calls the overload for the reason's own
    /// type (the machine reasons share MachinesReason's, and the fail reasons without their own
    /// Accept share FailReason's).
    /// </summary>
    public abstract class ReasonVisitor
    {
        /// <summary>
        /// Every overload is abstract, so a concrete visitor must implement all of them, and adding
        /// a reason type here forces each existing visitor to handle it.
        /// </summary>
        public abstract object Visit(AllocationReasonAutomatch reason);

        public abstract object Visit(ControllerReasonCouldNotBeAllocated reason);

        public abstract object Visit(DiagnosticsReasonMediatorIsMissing reason);

        public abstract object Visit(DiagnosticsReasonServerIsMissing reason);

        public abstract object Visit(DiagnosticsReasonServerWasDeleted reason);

        public abstract object Visit(EmptyReason reason);

        /// <summary>
        /// This overload also receives the fail reasons that lack their own Accept, so an
        /// implementation should not assume the argument's runtime type is exactly FailReason.
        /// </summary>
        public abstract object Visit(FailReason reason);

        public abstract object Visit(FailReasonExpiredHostLicense reason);

        public abstract object Visit(FailReasonExpiredPCLicense reason);

        public abstract object Visit(FailReasonInvalidHostLicense reason);

        public abstract object Visit(FailReasonInvalidPCLicense reason);

        public abstract object Visit(FailReasonLTINotFound reason);

        public abstract object Visit(FailReasonLTIsInvalid reason);

        public abstract object Visit(FailReasonProcessIsInvalid reason);

        public abstract object Visit(FailReasonProcessNotFound reason);

        public abstract object Visit(FailReasonTestSetIsInvalid reason);

        public abstract object Visit(FailReasonTestSetNotFound reason);

        public abstract object Visit(FailReasonValueSetIsInvalid reason);

        public abstract object Visit(FailReasonValueSetNotFound reason);

        /// <summary>
        /// Like the FailReason overload, this one receives every machine reason, so it must cope
        /// with any of their runtime types.
        /// </summary>
        public abstract object Visit(MachinesReason reason);

        public abstract object Visit(NullReason reason);

        public abstract object Visit(RunsReasonExceedPCTotal reason);

        public abstract object Visit(RunsReasonExceedProjectTotal reason);

        public abstract object Visit(SpecificReasonHostFailure reason);

        public abstract object Visit(SpecificReasonHostInUse reason);

        public abstract object Visit(SpecificReasonHostNotInPool reason);

        public abstract object Visit(SpecificReasonHostPurposeChanged reason);

        public abstract object Visit(UnknownReason reason);

        public abstract object Visit(VUDSReasonExceedProjectTotal reason);

        public abstract object Visit(VUDSReasonNotEnoughDueToProjectTotal reason);

        public abstract object Visit(VUserReasonExceedPCTotal reason);

        public abstract object Visit(VUserReasonExceedProjectTotal reason);

        public abstract object Visit(VUserReasonNotEnoughDueToPCTotal reason);

        /// <summary>
        /// Since each overload returns object, callers cast the result to the type their particular
        /// visitor produces.
        /// </summary>
        public abstract object Visit(VUserReasonNotEnoughDueToProjectTotal reason);
    }
}
