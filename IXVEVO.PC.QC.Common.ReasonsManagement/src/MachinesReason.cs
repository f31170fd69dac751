/*
 * Abstract base for License reasons about machine counts, holding the requested and maximum values
 * as strings.
 */
namespace IXVEVO.PC.QC.Common.ReasonsManagement
{
    // ReSharper disable InconsistentNaming
    public abstract class MachinesReason : BaseReason, IMachinesReasonDataHolder
    {
        #region Properties
        public string Requested { get; set; }

        public string Max { get; set; }
        #endregion

        /// <summary>
        /// Overload resolution uses the static type MachinesReason, so every subclass reaches the
        /// same Visit overload.
        /// </summary>
        public override object Accept(ReasonVisitor visitor)
        {
            return visitor.Visit(this);
        }

        public override ReasonType ReasonType
        {
            get { return ReasonsManagement.ReasonType.License; }
        }

    }
}
