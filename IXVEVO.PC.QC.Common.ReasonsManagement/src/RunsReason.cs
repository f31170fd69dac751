/*
 * Abstract License reason about run counts holding a maximum; subclasses must supply Accept and
 * the summary type.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    // ReSharper disable once InconsistentNaming
    public abstract class RunsReason : BaseReason, IRunsReasonDataHolder
    {
        public string Max { get; set; }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.License; }
        }

    }
}
