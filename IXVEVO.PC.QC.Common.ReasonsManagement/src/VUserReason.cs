/*
 * Abstract License reason about vuser counts, holding requested and maximum values; Accept and the
 * summary type are left to subclasses.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    // ReSharper disable InconsistentNaming
    public abstract class VUserReason : BaseReason, IVUserReasonDataHolder
    {
        public string Requested { get; set; }
        public string Max { get; set; }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.License; }
        }
    }
}
