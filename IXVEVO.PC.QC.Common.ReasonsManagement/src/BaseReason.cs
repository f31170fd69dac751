/*
 * Root of the reason hierarchy: each reason reports its type, its summary type and a visitor
 * dispatch, while validity, static-ness and time usage have overridable defaults. Both time flags
 * follow IsStatic unless a subclass overrides them.
 */
using System;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public abstract class BaseReason
    {
        public static string DefaultFilter = "NoFilter";
        public static string DefaultPurpose = "NoPurpose";
        
        public abstract object Accept (ReasonVisitor visitor);
        public abstract ReasonType ReasonType { get; }
        public abstract Type SummaryReasonType();

        public virtual Validity Validity()
        {
            return ReasonsManagement.Validity.Invalid;
        }

        public virtual bool IsStatic()
        {
            return false;
        }

        public virtual bool UseStartTimeFromXML { get { return !IsStatic(); } }

        public virtual bool UseEndTimeFromXML { get {return !IsStatic();} }

        public virtual bool CausesFailureWhenOverlapsReservation { get { return ReasonType == ReasonType.License;  } }

        /// <summary>
        /// Skips null or empty entries and parses the rest with Convert.ToInt32, so "3", null, "4"
        /// yields "7"; a non-numeric entry throws FormatException.
        /// </summary>
        protected string SumNumbersReturnString(params string[] numbersAsStrings)
        {
            int sum = 0;
            foreach (string anumber in numbersAsStrings)
                if (!String.IsNullOrEmpty(anumber))
                    sum += Convert.ToInt32(anumber);
            return sum.ToString();
        }
        
        public virtual bool IsHeaderReason { get { return false; } }

    }
}
