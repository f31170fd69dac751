/*
 * A list of reasons whose Add treats a first placeholder entry (NullReason, UnknownReason or
 * EmptyReason) as filler, so the next added reason replaces it instead of sitting beside it.
 * Validity folds all entries into one verdict, GetHeader turns that verdict into a reservation
 * message, and the Contains and AllOfTheSameType helpers test entries with Find. Add hides
 * List.Add rather than overriding it, so calls made through a List<BaseReason> reference, AddRange
 * or Insert skip the replace rule.
 */
using System.Collections.Generic;

namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    public class BaseReasonList : List<BaseReason>
    {
        public BaseReasonList()
        {
            // A new list always holds one NullReason, so a list is never empty until Clear is
            // called.
            Add(new NullReason());
        }

        public void Add(BaseReason reason)
        {
            if (Count == 0)
            {
                base.Add(reason);
            }
            else if (Count == 1 && this[0] is NullReason || 
                (this[0] is UnknownReason || this[0] is EmptyReason))
            {
                // Since && binds tighter than ||, a NullReason is replaced only when it is the
                // sole entry, but an UnknownReason or EmptyReason at index 0 is replaced whatever
                // the count; only index 0 is ever replaced.
                this[0] = reason;
            }
            else
            {

                base.Add(reason);
            }
        }

        public Validity Validity()
        {
            // The loop stops at the first Invalid entry, which is never counted, so Invalid cannot
            // later become Valid; an empty list gives Valid because 0 equals Count.
            var validity = Common.ReasonsManagement.Validity.Unknown;
            var validCount = 0;
            foreach (var reason in this)
            {
                if (reason.Validity() == Common.ReasonsManagement.Validity.Invalid)
                {
                    validity = Common.ReasonsManagement.Validity.Invalid;
                    break;
                }
                else if (reason.Validity() == Common.ReasonsManagement.Validity.Valid)
                {
                    validCount++;
                }
            }
            // With nothing Invalid, the list is Valid only if every entry is Valid; otherwise it
            // stays Unknown.
            if (validCount == Count)
            {
                validity = Common.ReasonsManagement.Validity.Valid;
            }
            return validity;
        }

        public bool AllOfTheSameType(ReasonType reasonType)
        {
            // Find returns null when no entry differs, so an empty list also gives true.
            return Find(p => p.ReasonType != reasonType) == null;
        }

        public bool ContainsStatic()
        {
            return Find(p => p.IsStatic()) != null;
        }

        public bool ContainsCausesFailureWhenOverlapsReservation()
        {
            return Find(p => p.CausesFailureWhenOverlapsReservation) != null;
        }

        public bool ContainsLicense()
        {
            return Find(p => (p.ReasonType == ReasonType.License || (p is FailReason && ((FailReason)p).IsLicenseRelated))) != null;
        }

        public string GetHeader(bool virtualStatus)
        {
            if (Validity() == Common.ReasonsManagement.Validity.Valid)
            {
                // Valid and Invalid lists give success or failure text, using the "can be" wording
                // when virtualStatus is true; any other verdict gives the unknown-status text.
                return virtualStatus ? Messages.ReservationCanBeAllocatedSuccessfully : Messages.ReservationAllocationSucceeded;
            }

            if (Validity() == Common.ReasonsManagement.Validity.Invalid)
            {
                return virtualStatus ? Messages.ReservationCannotBeAllocated : Messages.ReservationAllocationFailed;
            }

            return Messages.ReservationStatusIsUnknown;
        }

        public BaseReasonList CopyToNewReasonList()
        {
            var copy = new BaseReasonList();
            // The new list's starting NullReason is replaced by the first copied entry only if
            // that entry meets the replace rule in Add.
            foreach (var reason in this) copy.Add(reason);
            return copy;
        }
    }
}
